/*
 * Checks a product against pricing and uniqueness rules before it is saved, and checks whether it
 * can be deleted, using the injected ProductSaveAndUpdate for the lookups. Each method returns a
 * FunctionResponse whose status is "error" with a message for the first rule broken, or "ok" with
 * an empty result. The lookups on psu are given no product, so whatever they compare against must
 * already be held by that psu.
 */
using BelneRa.DataAccessLayer;
using BelneRa.Models;

namespace BelneRa.DataValidationLayer
{
    public class ProductMasterValidator
    {
        private ProductSaveAndUpdate psu;
        public ProductMasterValidator(ProductSaveAndUpdate _psu)
        {
            psu= _psu;
        }
        /// <summary>
        /// Rules run in a fixed order and the first failure returns, so only one message comes
        /// back. The mode string matters only for the name, group code and barcode checks, which
        /// apply when it equals "add".
        /// </summary>
        public FunctionResponse ValidateProduct(Product product, string mode,ConnectingUser conUser)
        {
            // A rate of zero or less skips its comparison. For example, RATE_A 0 with PRATE_A 50
            // passes, while RATE_A 40 with PRATE_A 50 fails.
            if (product.RATE_A < product.PRATE_A && product.RATE_A > 0)
            {
                return new FunctionResponse() { status = "error", result = "Retail Rate cannot be less than Purchase Rate" };
            }
            if (product.RATE_B < product.PRATE_A && product.RATE_B > 0)
            {
                return new FunctionResponse() { status = "error", result = "Whole Sale Rate cannot be less than Purchase Rate" };
            }
            if (product.RATE_C < product.PRATE_A && product.RATE_C > 0)
            {
                return new FunctionResponse() { status = "error", result = "Inter Company Rate cannot be less than Purchase Rate" };
            }
            // The psu lookup is on the left of &&, so it runs in every mode, even though its
            // result only counts when mode is "add".
            if (!psu.CheckDuplicateName(conUser) && mode=="add")
            {
                return new FunctionResponse() { status = "error", result = $"Product/Group name '{product.DESCA}' already exists. Please enter another name and try again." };
            }
            if (!psu.CheckDuplicateMGroupCode(conUser) && mode == "add")
            {
                return new FunctionResponse() { status = "error", result = $"Group code already exists. Please enter another code and try again." };
            }
            // This code check is not limited to "add", and the lookup runs only when TYPE is "A"
            // and MANUALCODE is 1.
            if (product.TYPE == "A" && conUser.systemsettings.MANUALCODE == 1 && !psu.CheckDuplicateMenuCode(null) )
            {
                return new FunctionResponse() { status = "error", result = $"Product code already exists. Please enter another code and try again." };
            }
            if (!psu.CheckDuplicateBarcode() && mode == "add")
            {
                return new FunctionResponse() { status = "error", result = $"Barcode already exists. Please enter another barcode and try again." };
            }
            return new FunctionResponse() { status = "ok", result = "" };
        }
        public FunctionResponse ValidateProductApi(Product product)
        {
            // Unlike ValidateProduct, there is no greater-than-zero guard here, so a retail rate
            // of 0 fails against any positive purchase rate.
            if (product.RATE_A < product.PRATE_A)
            {
                return new FunctionResponse() { status = "error", result = $"Retail Rate for {product.DESCA}({product.MCODE}) is less than Purchase Rate" };
            }
          
            if (!psu.CheckGroupExists())
            {
                return new FunctionResponse() { status = "error", result = $"Item Group for {product.DESCA}({product.MCODE}) does not exists." };
            }
           
            return new FunctionResponse() { status = "ok", result = "" };
        }
        public FunctionResponse ValidateProductForDeleteApi(Product product)
        {
            // Type "G" is blocked by children and any other type by linked transactions. Each type
            // is checked for one of these only.
            if (product.TYPE == "G")
            {
                if (psu.HasChildren())
                {
                    return new FunctionResponse() { status = "error", result = $"Item Group {product.DESCA}({product.MCODE}) has items. Thus cannot be deleted" };
                }
            }
            else
            {
                if (psu.HasTransaction())
                {
                    return new FunctionResponse() { status = "error", result = $"Item {product.DESCA}({product.MCODE}) has been linked to transactions. Thus cannot be deleted" };
                }
            }           
            return new FunctionResponse() { status = "ok", result = "" };
        }

    }
}
