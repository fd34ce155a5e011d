/*
 * Checks a transaction voucher before it is saved: its header, its product lines and its ledger
 * rows. Some methods also reshape the voucher's lists. ValidateTransaction runs the checks in a
 * fixed order: guid, UpdateRequireFields, fiscal year, header, lines, then ledger rows. It stops
 * at the first failure and returns that step's message. Several checks also write to the voucher:
 * ValidateTrnMain fills a default transaction account, ValidateTrnProd fills zero quantities and
 * can append delivery-warehouse lines, and FillWarehouse replaces the product list with paired
 * out/in lines. The fields TrnMainObj and connectingUser come from the two-argument constructor
 * and are read by many methods. The ledger-building methods share the _tempList field.
 */
using BelneRa.DataAccessLayer;
using BelneRa.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BelneRa.Helper;
using System.Data.SqlClient;
using Dapper;

namespace BelneRa.BusinessModels
{
    /// <summary>
    /// Holds one voucher and the user context it is checked against. Most methods take the voucher
    /// as an argument but still read connectingUser from the instance, and some write back to the
    /// voucher held in the field.
    /// </summary>
    public class TransactionValidator
    {
        /// <summary>
        /// Voucher types whose lines get the full taxable, non-taxable, VAT and net amount checks
        /// in ValidateTrnProd. It is static and not assigned here, so it must be set before any
        /// line reaches those checks, because Any on a null array throws.
        /// </summary>
        public static VoucherTypeEnum[] VatableVouchers;
        private static TransactionValidator instance;
        /// <summary>
        /// Lazily created shared instance. It is built with the parameterless constructor, so its
        /// TrnMainObj and connectingUser are null, and any method that reads either field throws
        /// when called on it.
        /// </summary>
        public static TransactionValidator Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TransactionValidator();
                }
                return instance;
            }
        }

        /// <summary>
        /// The voucher under check. ValidateTrnProd appends delivery-warehouse lines to this
        /// field's ProdList. The ledger builders also read this voucher and write its TrntranList.
        /// </summary>
        TrnMainBaseModel TrnMainObj;
        /// <summary>
        /// Supplies the connection string, the system settings, the user profile and the user
        /// rights that the checks consult.
        /// </summary>
        ConnectingUser connectingUser;


        public TransactionValidator()
        {

        }

        /// <summary>
        /// Binds one voucher and one user. ValidateTransaction and the ledger-building methods need
        /// an instance made this way, since both fields are read without null checks.
        /// </summary>
        public TransactionValidator(TrnMainBaseModel _TrnMainObj, ConnectingUser _connectingUser)
        {
            this.TrnMainObj = _TrnMainObj;
            this.connectingUser = _connectingUser;
        }

        /// <summary>
        /// Each failing step returns status "error" with that step's message, and later steps do
        /// not run. Changes made by earlier steps, such as a filled TRNAC or filled quantities,
        /// stay on the voucher even when a later step fails. On success the result is "ok" with
        /// whatever Message holds after the steps.
        /// </summary>
        public FunctionResponse ValidateTransaction()
        {
            string Message = string.Empty;

            // A new voucher must carry a guid. Only an exact empty string is refused here.
            if (TrnMainObj.Mode.ToUpper() == "NEW" && TrnMainObj.guid == "")
            {
                return new FunctionResponse() { status = "error", result = "guid is missing" };
            }


            // Runs before the fiscal-year check and overwrites PhiscalID with the user's current
            // fiscal year. Every later check therefore sees that value rather than the one the
            // voucher arrived with.
            var res = UpdateRequireFields(TrnMainObj, this.connectingUser);

            // CheckFiscalYear judges the voucher date against the fiscal year and supplies the
            // failure message through Message.
            if (!CheckFiscalYear.CheckValidFiscalYear(TrnMainObj.PhiscalID,TrnMainObj.TRNDATE, ref Message, connectingUser))
            {
                return new FunctionResponse() { status = "error", result = Message };
            }
            // The header checks may fill TRNAC from the settings, so the line and ledger checks
            // that follow run on the updated header.
            if (!ValidateTrnMain(TrnMainObj, TrnMainObj.VoucherType, ref Message))
            {
                return new FunctionResponse() { status = "error", result = Message };
            }
            // The line checks can rewrite quantities and append mirror lines to the voucher's
            // ProdList. These changes remain if the ledger check after them fails.
            if (!ValidateTrnProd(TrnMainObj, TrnMainObj.VoucherType, ref Message))
            {
                return new FunctionResponse() { status = "error", result = Message };
            }
            // Ledger rows are checked last. For voucher types without a case in ValidateTrnTran
            // this step always passes.
            if (!ValidateTrnTran(TrnMainObj.TrntranList, TrnMainObj.VoucherType, ref Message))
            {
                return new FunctionResponse() { status = "error", result = Message };
            }

            return new FunctionResponse() { status = "ok", result = Message };
        }

        /// <summary>
        /// Header checks run in order, and the first failure sets Message and returns false. Blank
        /// fields are tested against the empty string. Besides checking, it writes a default TRNAC
        /// from the system settings for purchase, sales and their return types when none is given.
        /// Any exception, including a database error from the lookups, becomes a false result
        /// carrying the exception text.
        /// </summary>
        public bool ValidateTrnMain(TrnMainBaseModel TrnMainObj, VoucherTypeEnum VoucherType, ref string Message)
        {
            try
            {

                // Voucher number and fiscal year id are required only when TRNMODE is "edit". This
                // reads TRNMODE, not the Mode property that ValidateTransaction tests.
                if (TrnMainObj.VCHRNO == "" & TrnMainObj.TRNMODE == "edit")
                {
                    Message = "Voucher no is empty";
                    return false;
                }

                if (TrnMainObj.DIVISION == "")
                {
                    Message = "Division is empty";
                    return false;
                }
                if (TrnMainObj.PhiscalID == "" & TrnMainObj.TRNMODE == "edit")
                {
                    Message = "Fiscal year id is empty";
                    return false;
                }
                if (TrnMainObj.TRNUSER == "")
                {
                    Message = "User is missing";
                    return false;
                }


                // For branch transfers, the warehouse named by MWAREHOUSE must belong to the
                // voucher's division. When no warehouse row matches, the lookup gives null, which
                // fails unless DIVISION is null as well.
                if (VoucherType == VoucherTypeEnum.BranchOut || VoucherType == VoucherTypeEnum.BranchIn)
                {
                    using (SqlConnection cn=new SqlConnection(connectingUser.userConnectionString))
                    {


                        var NullDivision = "select DIVISION from rmd_warehouse where NAME=@MWAREHOUSE";

                        var divisionSuspended = cn.ExecuteScalar<string>(NullDivision, new { MWAREHOUSE = TrnMainObj.MWAREHOUSE });

                        if (TrnMainObj.DIVISION != divisionSuspended)
                        {
                            Message = "Warehouse is not belong to this division";
                            return false;
                        }
                    }
                  
                }

                if (VoucherType == VoucherTypeEnum.PurchaseBill)
                {
                    // Duplicate supplier invoice check, run only for new purchase bills that name
                    // a supplier in PARAC. ExecuteScalar returns the first column of the first
                    // row, so the new REFBILL is compared with one stored bill of that supplier.
                    if (!string.IsNullOrEmpty(TrnMainObj.PARAC) && TrnMainObj.Mode.ToLower() == "new")
                    {
                        using (SqlConnection cn=new SqlConnection(connectingUser.userConnectionString))
                        {

                            var duplicateSiNo = "select REFBILL from PURMAIN where PARAC =@PARAC";

                            var dt = cn.ExecuteScalar<string>(duplicateSiNo, new { PARAC = TrnMainObj.PARAC });

                            if (TrnMainObj.REFBILL == dt)
                            {
                                Message = "Duplicate Supplier Invoice No";
                                return false;
                            }
                        }
                    }
                    // With the compulsory-party setting at 1 or 3, a cash or bank purchase must
                    // name a supplier through BillCustomer.CUSTID. A null BillCustomer counts as
                    // missing through the ?. operator. Any other setting or mode skips this.
                    if (connectingUser.systemsettings.EnableCompulsoryPartyInTransaction == 1 || connectingUser.systemsettings.EnableCompulsoryPartyInTransaction == 3)
                    {
                        if (TrnMainObj.TRNMODE.ToUpper() == "CASH" || TrnMainObj.TRNMODE.ToUpper() == "BANK")
                        {
                            if (string.IsNullOrEmpty(TrnMainObj.BillCustomer?.CUSTID))
                            {
                                Message = "Supplier is missing.Supplier must be selected";
                                return false;
                            }
                        }
                    }
                    // A null or empty transaction account takes the purchase account from the
                    // settings.
                    if (TrnMainObj.TRNAC == "" || TrnMainObj.TRNAC == null)
                    {
                        TrnMainObj.TRNAC = connectingUser.systemsettings.PurchaseAc;
                    }
                    // Fails only when both totals are zero or negative, so either one being
                    // positive is enough. For example, NETAMNT 0 with TOTAMNT 50 passes.
                    if (TrnMainObj.NETAMNT <= 0 && TrnMainObj.TOTAMNT <= 0)
                    {
                        Message = "Amount is missing";
                        return false;
                    }
                }

                // Purchase returns keep the supplier rule but have no amount check. Their default
                // account is the purchase-return account.
                if (VoucherType == VoucherTypeEnum.PurchaseReturnChalan || VoucherType == VoucherTypeEnum.PurchaseReturn)
                {
                    if (connectingUser.systemsettings.EnableCompulsoryPartyInTransaction == 1 || connectingUser.systemsettings.EnableCompulsoryPartyInTransaction == 3)
                    {
                        if (TrnMainObj.TRNMODE.ToUpper() == "CASH" || TrnMainObj.TRNMODE.ToUpper() == "BANK")
                        {
                            if (string.IsNullOrEmpty(TrnMainObj.BillCustomer?.CUSTID))
                            {
                                Message = "Compulsory Supplier is on. So suupplier must be selected";
                                return false;
                            }
                        }
                    }
                    if (TrnMainObj.TRNAC == "" || TrnMainObj.TRNAC == null)
                    {
                        TrnMainObj.TRNAC = connectingUser.systemsettings.PurchaseReturnAc;
                    }
                }

                // Sales bills and challans follow the same party, default-account and amount
                // rules, with the sales account as default.
                if (VoucherType == VoucherTypeEnum.SalesBill || VoucherType == VoucherTypeEnum.SalesChalan)
                {
                    if (connectingUser.systemsettings.EnableCompulsoryPartyInTransaction == 1 || connectingUser.systemsettings.EnableCompulsoryPartyInTransaction == 3)
                    {
                        if (TrnMainObj.TRNMODE.ToUpper() == "CASH" || TrnMainObj.TRNMODE.ToUpper() == "BANK")
                        {
                            if (string.IsNullOrEmpty(TrnMainObj.BillCustomer?.CUSTID))
                            {
                                Message = "Compulsory Customer is on. So Cusomer must be selected ";
                                return false;
                            }
                        }
                    }
                    if (TrnMainObj.TRNAC == "" || TrnMainObj.TRNAC == null)
                    {
                        TrnMainObj.TRNAC = connectingUser.systemsettings.SalesAc;
                    }
                    if (TrnMainObj.NETAMNT <= 0 && TrnMainObj.TOTAMNT <= 0)
                    {
                        Message = "Amount is missing";
                        return false;
                    }
                }

                // Sales-type returns take the party from PARAC rather than BillCustomer, and their
                // default account is the sales-return account.
                if (VoucherType == VoucherTypeEnum.SalesReturn || VoucherType == VoucherTypeEnum.GoodsReturnNote || VoucherType == VoucherTypeEnum.SalesReturnInvoice)
                {
                    if (connectingUser.systemsettings.EnableCompulsoryPartyInTransaction == 1 || connectingUser.systemsettings.EnableCompulsoryPartyInTransaction == 3)
                    {
                        if (TrnMainObj.TRNMODE.ToUpper() == "CASH" || TrnMainObj.TRNMODE.ToUpper() == "BANK")
                        {
                            if (string.IsNullOrEmpty(TrnMainObj.PARAC))
                            {
                                Message = "Compulsory Customer mode  is on.So customer must be selected";
                                return false;
                            }
                        }
                    }
                    if (TrnMainObj.TRNAC == "" || TrnMainObj.TRNAC == null)
                    {
                        TrnMainObj.TRNAC = connectingUser.systemsettings.SalesReturnAc;
                    }
                    if (TrnMainObj.NETAMNT <= 0 && TrnMainObj.TOTAMNT <= 0)
                    {
                        Message = "Amount is missing";
                        return false;
                    }
                }

                // Credit and debit notes get no default account, so an empty TRNAC fails. A null
                // TRNAC does not match the empty string here.
                if (VoucherType == VoucherTypeEnum.CreditNote || VoucherType == VoucherTypeEnum.DebitNote)
                {
                    if(TrnMainObj.TRNAC == "")
                    {
                        Message = "Transaction Account is missing";
                        return false;
                    }
                }                

                // Warehouse movements need both ends, BILLTO and BILLTOADD. FillWarehouse later
                // moves stock out of BILLTO and into BILLTOADD for transfers. A TRNMODE of
                // "productionin" is exempt.
                if (VoucherType == VoucherTypeEnum.StockTransfer || VoucherType == VoucherTypeEnum.BranchIn || VoucherType == VoucherTypeEnum.BranchOut || VoucherType == VoucherTypeEnum.ProformaInvoice || VoucherType == VoucherTypeEnum.WarehouseReceive)
                {
                    if (TrnMainObj.TRNMODE != "productionin" && (TrnMainObj.BILLTO == "" || TrnMainObj.BILLTOADD == ""))
                    {
                        Message = "From or To Warehous is missing";
                        return false;
                    }
                }
                else if (VoucherType == VoucherTypeEnum.WarehouseOut || VoucherType == VoucherTypeEnum.DFOrder)
                {
                    // Outgoing deliveries need a source warehouse, a transaction account and a
                    // reference number. They are checked in that order.
                    if (TrnMainObj.BILLTO == "")
                    {
                        Message = "From or To Warehous is missing";
                        return false;
                    }
                    if (TrnMainObj.TRNAC == "")
                    {
                        Message = "Trasaction account is missing";
                        return false;
                    }
                    if (TrnMainObj.REFORDBILL == "")
                    {
                        Message = "Reference no is missing";
                        return false;
                    }
                }


                return true;
            }
            catch (Exception ex)
            {
                Message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Checks each product line in turn, and the first failure sets Message and returns false.
        /// Decisions use TrnMainObj.VoucherType, not the VoucherType argument. A continue skips
        /// every later check for that line only, so free-quantity lines get far fewer checks. Some
        /// paths return true for the whole voucher from inside the loop, which leaves later lines
        /// unchecked and skips the delivery-warehouse step after the loop. A zero ALTCONFACTOR
        /// throws, and that exception is not caught here.
        /// </summary>
        public bool ValidateTrnProd(TrnMainBaseModel TrnMainObj, VoucherTypeEnum VoucherType, ref string Message)
        {
            var VoucherTypeValidate = TrnMainObj.VoucherType;



            // Journal, note and stock-journal vouchers, and returns tagged "accountbase", have no
            // product lines to check.
            if (VoucherTypeValidate == VoucherTypeEnum.JournalVoucher ||
                VoucherTypeValidate == VoucherTypeEnum.CreditNote ||
                VoucherTypeValidate == VoucherTypeEnum.DebitNote ||
                VoucherTypeValidate == VoucherTypeEnum.StockJournal ||
                (VoucherTypeValidate == VoucherTypeEnum.PurchaseReturn && TrnMainObj.tag == "accountbase") ||
                (VoucherTypeValidate == VoucherTypeEnum.SalesReturn && TrnMainObj.tag == "accountbase"))
            {
                return true;
            }
            var feature = getFeatureName(VoucherTypeValidate);



            var IsDeliveryWarehousePresent = false;


            // Delivery-warehouse mirroring applies only to these four types, and only when
            // DeliveryWarehouseTransaction is nonzero. Every other type keeps the false default.
            if (VoucherTypeValidate == VoucherTypeEnum.WarehouseOut ||
                VoucherTypeValidate == VoucherTypeEnum.DFOrder ||
                VoucherTypeValidate == VoucherTypeEnum.BranchIn ||
                VoucherTypeValidate == VoucherTypeEnum.BranchOut)
            {
                if (connectingUser.systemsettings.DeliveryWarehouseTransaction == 0)
                {
                    IsDeliveryWarehousePresent = false;
                }
                else
                {
                    IsDeliveryWarehousePresent = true;
                }

            }

            // Checked for every type that reaches here. Setting 1 with no delivery warehouse name
            // fails even when this voucher would not mirror.
            if (connectingUser.systemsettings.DeliveryWarehouse == "" && connectingUser.systemsettings.DeliveryWarehouseTransaction == 1)
            {
                Message = "Delivery Warehouse is not set";
                return false;
            }


            var productList = TrnMainObj.ProdList;

            // Mirror lines are collected during the loop and appended after it, so the loop never
            // changes the list it iterates.
            List<TrnProd> deliveryWarehouseProdList = new List<TrnProd>();

            foreach (var prod in productList)
            {

                // A negative quantity is tolerated only on a free-quantity line, which then skips
                // all other checks. Because of the else-if, ALTERNATEQUANTIY is tested only when
                // Quantity is not negative.
                if (prod.Quantity < 0)
                {
                    if (prod.FREEQTY > 0)
                    {
                        continue;
                    }
                    Message = prod.ITEMDESC + " (" + prod.MCODE + ") Quantity is invalid";
                    return false;
                }
                else if (prod.ALTERNATEQUANTIY < 0)
                {
                    if (prod.FREEQTY > 0)
                    {
                        continue;
                    }
                    Message = prod.ITEMDESC + " (" + prod.MCODE + ") Quantity is invalid";
                    return false;
                }
                // Purchase bills need a positive ALTRATE unless the user holds the
                // ALLOWZERORATEINPI right with value "1".
                if (TrnMainObj.VoucherType == VoucherTypeEnum.PurchaseBill)
                {
                    if (connectingUser.userProfile.userRights.Where(x => x.right == "ALLOWZERORATEINPI" && x.value == "1").Count() == 0)
                    {
                        if (prod.ALTRATE <= 0)
                        {
                            Message = prod.ITEMDESC + " (" + prod.MCODE + ") Rate is invalid";
                            return false;
                        }
                    }

                }

                // Transfers need a positive ALTRATE, and no right waives it here. A stock transfer
                // to "Free Warehouse" with a zero rate skips the rest of that line's checks
                // instead of failing.
                if (TrnMainObj.VoucherType == VoucherTypeEnum.BranchOut || TrnMainObj.VoucherType == VoucherTypeEnum.StockTransfer || TrnMainObj.VoucherType == VoucherTypeEnum.WarehouseReceive)
                {
                    if (prod.ALTRATE <= 0)
                    {
                        if (TrnMainObj.VoucherType == VoucherTypeEnum.StockTransfer && TrnMainObj.BILLTO == "Free Warehouse")
                        {
                            continue;
                        }
                        else
                        {
                            Message = prod.ITEMDESC + " (" + prod.MCODE + ") Rate is invalid";
                            return false;
                        }

                    }
                }


                // Outside purchase bills, free-quantity lines skip all later checks. When both
                // units are equal, ignoring case, RATE and ALTRATE must agree within 0.001. For
                // example, 10 and 10.0005 pass, while 10 and 10.01 fail.
                if (TrnMainObj.VoucherType != VoucherTypeEnum.PurchaseBill)
                {
                    if (prod.FREEQTY > 0)
                    {
                        continue;
                    }
                    else if (prod.ALTUNIT.ToLower() == prod.UNIT.ToLower() && (Math.Abs(prod.ALTRATE - prod.RATE) > 0.001M))
                    {
                        Message = "Item" + prod.ITEMDESC + " Base rate and Alternat rate are not equall";
                        return false;


                    }
                }
                // Incoming purchase orders at a DMS master need a batch and both dates, unless
                // either DMS flag is 1. The dates are tested through their string form, so only an
                // empty rendering counts as missing.
                if (connectingUser.systemsettings.IsCalnevioDMS!=1 && connectingUser.systemsettings.IsNordeTorDMS!=1)
                {
                    if (TrnMainObj.VoucherType == VoucherTypeEnum.PurchaseOrderIn && connectingUser.systemsettings.ISDMSMASTER == 1)
                    {
                        if (string.IsNullOrEmpty(prod.BATCH))
                        {
                            Message = "Batch NO can not be null";
                            return false;
                        }
                        if (string.IsNullOrEmpty(prod.MFGDATE.ToString()))
                        {
                            Message = "MFGDATE can not be null";
                            return false;
                        }
                        if (string.IsNullOrEmpty(prod.EXPDATE.ToString()))
                        {
                            Message = "EXPDATE can not be null";
                            return false;
                        }
                    }
                }
                
                // For these types, a user holding ALLOWZERORATEINPI ends the whole check here with
                // success. Later lines, the remaining checks of this line, and the
                // delivery-warehouse append after the loop do not run.
                if (TrnMainObj.VoucherType == VoucherTypeEnum.PurchaseBill || TrnMainObj.VoucherType == VoucherTypeEnum.StockTransfer || TrnMainObj.VoucherType == VoucherTypeEnum.BranchOut || TrnMainObj.VoucherType == VoucherTypeEnum.BranchIn || TrnMainObj.VoucherType == VoucherTypeEnum.WarehouseReceive)
                {
                    if (connectingUser.userProfile.userRights.Where(x => x.right == "ALLOWZERORATEINPI" && x.value == "1").Count() > 0)
                    {
                        return true;
                    }
                }


                // Outgoing types, where RealQty is the quantity leaving the line's warehouse. A
                // negative value fails.
                if (VoucherTypeValidate == VoucherTypeEnum.SalesBill ||
                  VoucherTypeValidate == VoucherTypeEnum.SalesChalan ||
                  VoucherTypeValidate == VoucherTypeEnum.PurchaseReturn ||
                  VoucherTypeValidate == VoucherTypeEnum.PurchaseReturnChalan ||
                  VoucherTypeValidate == VoucherTypeEnum.StockTransfer ||
                  VoucherTypeValidate == VoucherTypeEnum.WarehouseReturn ||
                  VoucherTypeValidate == VoucherTypeEnum.BranchOut ||
                  VoucherTypeValidate == VoucherTypeEnum.WarehouseOut ||
                  VoucherTypeValidate == VoucherTypeEnum.WarehouseReceive ||
                  VoucherTypeValidate == VoucherTypeEnum.DeliveryChalanReturn
                )
                {
                    if (prod.RealQty < 0)
                    {
                        Message = prod.ITEMDESC + " (" + prod.MCODE + ") in quantitiy  is invalid";
                        return false;
                    }
                    // Mirrors the outgoing line as an incoming line at the delivery warehouse,
                    // moving RealQty into REALQTY_IN. The JSON round trip gives a separate
                    // TrnProd, so its edits leave the original alone. The copy takes RealQty as it
                    // stands before the zero-fill below.
                    if (IsDeliveryWarehousePresent)
                    {
                        var newObj = Newtonsoft.Json.JsonConvert.DeserializeObject<TrnProd>(Newtonsoft.Json.JsonConvert.SerializeObject(prod));
                        newObj.RealQty = 0;
                        newObj.REALQTY_IN = prod.RealQty;
                        newObj.WAREHOUSE = connectingUser.systemsettings.DeliveryWarehouse;
                        deliveryWarehouseProdList.Add(newObj);
                    }

                    // A zero RealQty is filled from Quantity when UNIT and ALTUNIT are equal,
                    // using an exact, case-sensitive comparison. Otherwise it is filled from
                    // AltQty. For example, UNIT "PCS", ALTUNIT "BOX" and AltQty 12 give RealQty
                    // 12.
                    if (prod.RealQty == 0)
                    {
                        prod.RealQty = prod.ALTUNIT == prod.UNIT ? prod.Quantity : prod.AltQty;
                    }

                }

                // Batch setting 2 makes a batch compulsory on every line that gets this far.
                if (connectingUser.systemsettings.EnableBatch == 2)
                {
                    if (string.IsNullOrEmpty(prod.BATCH))
                    {
                        Message = "Batch NO can not be null";
                        return false;
                    }
                }

                // Incoming types, where REALQTY_IN is the quantity entering. Here the mirror copy
                // is an outgoing line at the delivery warehouse.
                if (VoucherTypeValidate == VoucherTypeEnum.GoodsReturnNote ||
                    VoucherTypeValidate == VoucherTypeEnum.SalesReturn ||
                    VoucherTypeValidate == VoucherTypeEnum.GoodsReturnNote ||
                    VoucherTypeValidate == VoucherTypeEnum.SalesReturnInvoice ||
                    VoucherTypeValidate == VoucherTypeEnum.PurchaseBill ||
                    VoucherTypeValidate == VoucherTypeEnum.PurchaseChalan ||
                    VoucherTypeValidate == VoucherTypeEnum.BranchIn ||
                    VoucherTypeValidate == VoucherTypeEnum.DFOrder
                  )

                {
                    if (prod.REALQTY_IN < 0)
                    {
                        Message = prod.ITEMDESC + " (" + prod.MCODE + ") in quantitiy  is invalid";
                        return false;
                    }
                    if (IsDeliveryWarehousePresent)
                    {
                        var newObj = JsonConvert.DeserializeObject<TrnProd>(JsonConvert.SerializeObject(prod));
                        newObj.RealQty = prod.REALQTY_IN;
                        newObj.REALQTY_IN = 0;
                        newObj.WAREHOUSE = connectingUser.systemsettings.DeliveryWarehouse;
                        deliveryWarehouseProdList.Add(newObj);
                    }
                    // Same zero-fill for the incoming quantity, using ALTQTY_IN in the
                    // alternate-unit case.
                    if (prod.REALQTY_IN == 0)
                    {
                        prod.REALQTY_IN = prod.ALTUNIT == prod.UNIT ? prod.Quantity : prod.ALTQTY_IN;
                    }


                }

                // Purchase bills, purchase orders and purchase return invoices are exempt from
                // this rate rule. For other types, a free line skips the rest and a nonpositive
                // RATE fails.
                if (TrnMainObj.VoucherType != VoucherTypeEnum.PurchaseBill &&
                  TrnMainObj.VoucherType != VoucherTypeEnum.PurchaseOrder &&
                  TrnMainObj.VoucherType != VoucherTypeEnum.PurchaseReturnInvoice)
                {

                    // As for purchase bills above, a zero rate is refused unless the user holds
                    // the ALLOWZERORATEINPI right with value "1".
                    if (connectingUser.userProfile.userRights.Where(x => x.right == "ALLOWZERORATEINPI" && x.value == "1").Count() == 0)
                    {
                        if (prod.FREEQTY > 0)
                        {
                            continue;
                        }
                        else if (prod.RATE <= 0)
                        {
                            Message = prod.ITEMDESC + " (" + prod.MCODE + ") Rate is invalid";
                            return false;
                        }
                    }
                }
                // Every line still being checked needs a warehouse, and null or empty both fail.
                if (string.IsNullOrEmpty(prod.WAREHOUSE))
                {
                    Message = prod.ITEMDESC + " (" + prod.MCODE + ") warehouse is missing";
                    return false;
                }

                // Different units with a conversion factor of 1 are refused, except on sales
                // challans.
                if (prod.UNIT != prod.ALTUNIT && prod.ALTCONFACTOR == 1 && VoucherTypeValidate != VoucherTypeEnum.SalesChalan)
                {
                    Message = prod.ITEMDESC + " (" + prod.MCODE + ") AltUnit is Invalid.";
                    return false;
                }


                // RATE must equal ALTRATE divided by ALTCONFACTOR within 0.001. For example,
                // ALTRATE 120 with factor 12 requires RATE 10. A factor of 0 throws
                // DivideByZeroException, which leaves ValidateTransaction as an exception.
                if (Math.Abs(prod.RATE - (prod.ALTRATE / prod.ALTCONFACTOR)) > 0.001M)
                {
                    Message = prod.ITEMDESC + " (" + prod.MCODE + ") AltRate is Invalid.";
                    return false;
                }

                // DISCOUNT must equal the sum of its seven parts within 0.001. For example, a flat
                // 5 plus a promotion of 2 needs DISCOUNT 7. On a free line, a mismatch only skips
                // that line's remaining checks.
                if ((Math.Abs(prod.DISCOUNT - (prod.FLATDISCOUNT + prod.INDDISCOUNT + prod.PROMOTION + prod.LOYALTY + prod.SecondaryDiscount + prod.PrimaryDiscount + prod.LiquiditionDiscount))) > 0.001M)
                {
                    if (prod.FREEQTY > 0)
                    {
                        continue;
                    }
                    Message = prod.ITEMDESC + " (" + prod.MCODE + ") Discount Amount is Invalid.";
                    return false;
                }


                // For purchase-side vouchers that are neither VAT bills nor CNDN mode 10, a VAT
                // item's TAXABLE must equal AMOUNT. A non-VAT item's TAXABLE must be zero.
                if (TrnMainObj.VoucherType == VoucherTypeEnum.PurchaseBill ||
                    TrnMainObj.VoucherType == VoucherTypeEnum.PurchaseReturnInvoice ||
                    TrnMainObj.VoucherType == VoucherTypeEnum.PurchaseChalan)
                {
                    if (TrnMainObj.CNDN_MODE != 10 && TrnMainObj.VATBILL != 1)
                    {
                        if (prod.ISVAT == 1)
                        {
                            if (Math.Abs(prod.AMOUNT - prod.TAXABLE) > 0.001M)
                            {

                                Message = prod.ITEMDESC + " (" + prod.MCODE + ") Taxable Amount is Invalid.";
                                return false;

                            }
                        }
                        else
                        {
                            if (prod.TAXABLE != 0)
                            {
                                Message = prod.ITEMDESC + " (" + prod.MCODE + ") Taxable Amount is Invalid.";
                                return false;
                            }
                        }
                    }
                }
                // CNDN mode 10 skips every amount-breakdown check below.
                if (TrnMainObj.CNDN_MODE != 10)
                {
                    if (VatableVouchers.Any(x => x == VoucherTypeValidate))
                    {
                        // A running sales quotation with the VAT-excluding-rate setting off ends
                        // the whole check with success here.
                        if (VoucherTypeValidate == VoucherTypeEnum.SalesRunningQuotation && connectingUser.systemsettings.ENABLE_VTEXCLUDINGRATE_INSORDER == 0)
                        {
                            return true;
                        }
                        // For a VAT line, TAXABLE must equal AMOUNT plus SERVICETAX minus
                        // DISCOUNT, NONTAXABLE must be 0, and VAT must equal TAXABLE times
                        // VATRate, each within 0.001. For example, AMOUNT 100 and DISCOUNT 10 with
                        // no service tax give TAXABLE 90, and a VATRate of 0.13 gives VAT 11.7.
                        // The branches are exclusive, so only the first failing rule is reported.
                        if (prod.ISVAT == 1)
                        {
                            if (prod.FREEQTY > 0)
                            {
                                continue;
                            }
                            else if (Math.Abs(prod.AMOUNT + prod.SERVICETAX - prod.DISCOUNT - prod.TAXABLE) > 0.001M)
                            {
                                Message = prod.ITEMDESC + " (" + prod.MCODE + ") Taxable Amount is Invalid.";
                                return false;
                            }
                            else if (prod.NONTAXABLE != 0)
                            {
                                if (prod.FREEQTY > 0)
                                {
                                    continue;
                                }
                                Message = prod.ITEMDESC + " (" + prod.MCODE + ") Non Taxable Amount is Invalid.";
                                return false;
                            }
                            else if (Math.Abs(prod.VAT - (prod.TAXABLE * connectingUser.systemsettings.VATRate)) > 0.001M)
                            {
                                if (prod.FREEQTY > 0)
                                {
                                    continue;
                                }
                                Message = prod.ITEMDESC + " (" + prod.MCODE + ") VAT Amount is Invalid.";
                                return false;
                            }

                        }
                        else
                        {
                            // A non-VAT line is the mirror case: all of AMOUNT plus SERVICETAX
                            // minus DISCOUNT sits in NONTAXABLE, and TAXABLE and VAT must both be
                            // zero.
                            if (prod.FREEQTY > 0)
                            {
                                continue;
                            }
                            else if (Math.Abs(prod.AMOUNT + prod.SERVICETAX - prod.DISCOUNT - prod.NONTAXABLE) > 0.001M)
                            {
                                Message = prod.ITEMDESC + " (" + prod.MCODE + ") Non Taxable Amount is Invalid.";
                                return false;
                            }
                            else if (prod.TAXABLE != 0)
                            {
                                Message = prod.ITEMDESC + " (" + prod.MCODE + ") Taxable Amount is Invalid.";
                                return false;
                            }
                            else if (prod.VAT != 0)
                            {
                                Message = prod.ITEMDESC + " (" + prod.MCODE + ") VAT Amount is Invalid.";
                                return false;
                            }
                        }
                        // Reached only by non-free lines. NETAMOUNT must equal TAXABLE plus
                        // NONTAXABLE plus VAT, so the VAT example above needs 101.7.
                        if ((Math.Abs(prod.NETAMOUNT - (prod.TAXABLE + prod.NONTAXABLE + prod.VAT)) > 0.001M))
                        {

                            Message = prod.ITEMDESC + " (" + prod.MCODE + ") Net Amount is Invalid.";
                            return false;

                        }

                    }
                    else
                    {
                        // Non-vatable types outside this exemption list need NETAMOUNT to equal
                        // AMOUNT minus DISCOUNT within 0.001. For example, 100 and 10 need 90.
                        if (TrnMainObj.VoucherType != VoucherTypeEnum.PurchaseBill &&
                            TrnMainObj.VoucherType != VoucherTypeEnum.PurchaseReturnInvoice &&
                            TrnMainObj.VoucherType != VoucherTypeEnum.PurchaseOrder &&
                            TrnMainObj.VoucherType != VoucherTypeEnum.PurchaseChalan &&
                            TrnMainObj.VoucherType != VoucherTypeEnum.SalesReturnInvoice &&
                            TrnMainObj.VoucherType != VoucherTypeEnum.InvoiceOrder &&
                            TrnMainObj.VoucherType != VoucherTypeEnum.DispatchOrder &&
                            TrnMainObj.CNDN_MODE != 10 &&
                            TrnMainObj.VoucherType != VoucherTypeEnum.ReverseChalan &&
                            TrnMainObj.VoucherType != VoucherTypeEnum.DispatchReturn
                            )
                        {
                            if ((Math.Abs(prod.NETAMOUNT - (prod.AMOUNT - prod.DISCOUNT)) > 0.001M))
                            {
                                Message = prod.ITEMDESC + " (" + prod.MCODE + ") Net Amount is Invalid.";
                                return false;
                            }
                        }
                    }
                }
            }

            // Appends to the field's voucher, not the parameter, and in ValidateTransaction both
            // are the same object. This is reached only when the loop ran through every line.
            if (IsDeliveryWarehousePresent)
            {
                foreach (var item in deliveryWarehouseProdList)
                {
                    this.TrnMainObj.ProdList.Add(item);
                }
            }

            if (TrnMainObj.VoucherPrefix == "TI")
            {
                using (SqlConnection cn=new SqlConnection(connectingUser.userConnectionString))
                {
                    foreach (var item in TrnMainObj.ProdList)
                    {
                        var totalBatchwiseQty = TrnMainObj.ProdList.Where(y => y.MCODE == item.MCODE && y.BATCH == item.BATCH && y.MFGDATE == item.MFGDATE && y.EXPDATE == item.EXPDATE).Sum(x => x.RealQty);

                        var stock = cn.ExecuteScalar<decimal>("SELECT SUM(REALQTY_IN)-SUM(RealQty) FROM TRNPROD WHERE MCODE=@MCODE AND BATCH=@BATCH AND MFGDATE=@MFGDATE AND EXPDATE=@EXPDATE", new { MCODE = item.MCODE, BATCH = item.BATCH, MFGDATE = item.MFGDATE, EXPDATE = item.EXPDATE });
                       
                        if (TrnMainObj.Mode.ToUpper() == "EDIT")
                        {
                            var usedQty = cn.ExecuteScalar<decimal>("SELECT SUM(REALQTY_IN)-SUM(RealQty) FROM TRNPROD WHERE VCHRNO!=@VCHRNO AND MCODE=@MCODE AND BATCH=@BATCH AND MFGDATE=@MFGDATE AND EXPDATE=@EXPDATE", new { VCHRNO = TrnMainObj.VCHRNO, MCODE = item.MCODE, BATCH = item.BATCH, MFGDATE = item.MFGDATE, EXPDATE = item.EXPDATE });


                        }
                    }

                }
            }

            return true;
        }




        /// <summary>
        /// Every line must carry a batch. Then the RealQty totals per MCODE and MENUCODE in
        /// ProdList must each appear, with an equal total, in ProdListWithDetailInfo. Anonymous
        /// types compare by value, so Except keeps the ProdList groups that have no identical
        /// detail group. For example, A/M1 totalling 5 against a detail A/M1 totalling 4 fails.
        /// Detail groups with no ProdList counterpart do not fail.
        /// </summary>
        public bool ValidateFinalTrnProd(TrnMainBaseModel MainObj, ref string Message)
        {
            var prodList = MainObj.ProdList;
            foreach (var prod in prodList)
            {
                if (string.IsNullOrEmpty(prod.BATCH))
                {
                    Message = "Item : " + prod.ITEMDESC + " Batch is null";
                    return false;
                }
            }
            var grpByQty = prodList.GroupBy(x => new { x.MCODE, x.MENUCODE })
                .Select(x => new
                {
                    MCODE = x.First().MCODE,
                    MENUCODE = x.First().MENUCODE,
                    RealQty = x.Sum(y => y.RealQty)
                }).ToList();

            var detailProdList = MainObj.ProdListWithDetailInfo;
            var groupByDetailQty = detailProdList.GroupBy(x => new { x.MCODE, x.MENUCODE })
                .Select(x => new
                {
                    MCODE = x.First().MCODE,
                    MENUCODE = x.First().MENUCODE,
                    RealQty = x.Sum(y => y.RealQty)
                }).ToList();

            var except = grpByQty.Except(groupByDetailQty).ToList();

            // Any group that differs fails the check. The message always names the first summary
            // group.
            if (except.Count() > 0)
            {
                Message = "Item with code: " + grpByQty[0].MENUCODE + " summary quantity is not match with actual";
                return false;
            }

            return true;

        }

        /// <summary>
        /// Groups the detail lines by MCODE, BC and ITEMDESC and compares each group's totals with
        /// the matching ProdList lines. Each mismatch is appended to Message as its own line, so
        /// one call reports every difference. Returns true when the detail list is null or empty.
        /// </summary>
        public bool ValidateQtyProdExpandValues(TrnMainBaseModel MainObj, ref string Message)
        {
            if (MainObj.ProdListWithDetailInfo != null && MainObj.ProdListWithDetailInfo.Count > 0)
            {
                var grpByQty = MainObj.ProdListWithDetailInfo.GroupBy(x => new { x.MCODE, x.BC, x.ITEMDESC })
                .Select(x => new TTrnProd
                {
                    MCODE = x.Key.MCODE,
                    BC = x.Key.BC,
                    ITEMDESC = x.Key.ITEMDESC,
                    Quantity = x.Sum(y => y.Quantity),
                    RealQty = x.Sum(y => y.RealQty),
                    AltQty = x.Sum(y => y.AltQty),
                    REALQTY_IN = x.Sum(y => y.REALQTY_IN),
                    ALTQTY_IN = x.Sum(y => y.ALTQTY_IN),
                    AMOUNT = x.Sum(y => y.AMOUNT)
                });

                // Message is appended to, not reset. The final test compares the whole Message
                // with the bare prefix, so true comes back only when Message was empty on entry
                // and no mismatch was added.
                Message += "Prod Detail Expansion Failed :";
                foreach (var prod in grpByQty)
                {


                    ObservableCollection<TrnProd> ProdListBasedOnBC = new ObservableCollection<TrnProd>();
                    // Matching ProdList lines share the code and, when the group has one, the
                    // barcode. An empty BC matches on code alone.
                    if (!string.IsNullOrEmpty(prod.BC))
                    {
                        ProdListBasedOnBC = new ObservableCollection<TrnProd>(MainObj.ProdList.Where(x => x.MCODE == prod.MCODE && x.BC == prod.BC));
                    }
                    else
                    {
                        ProdListBasedOnBC = new ObservableCollection<TrnProd>(MainObj.ProdList.Where(x => x.MCODE == prod.MCODE));
                    }

                    // Transfers override that choice: only lines of the code with positive RealQty
                    // count, whatever their barcode. This leaves out the incoming copies that
                    // FillWarehouse creates with RealQty 0.
                    if (MainObj.VoucherType == VoucherTypeEnum.StockTransfer || MainObj.VoucherType == VoucherTypeEnum.WarehouseReceive)
                    {
                        ProdListBasedOnBC = new ObservableCollection<TrnProd>(MainObj.ProdList.Where(x => x.RealQty > 0 && x.MCODE == prod.MCODE));
                    }

                    // {0} is the field name, {1} the detail group's total and {2} the ProdList
                    // total. A line might read "Sum Qty : 10, Detail Qty : 8".
                    string container = Environment.NewLine + prod.ITEMDESC + " (" + prod.MCODE + ") Sum {0} : {1}, Detail {0} : {2}";

                    // Quantities must match exactly. Only the amount gets the 0.001 tolerance.
                    if (prod.Quantity != ProdListBasedOnBC.Sum(x => x.Quantity))
                    {
                        Message += string.Format(container, "Qty", prod.Quantity, ProdListBasedOnBC.Sum(x => x.Quantity));
                    }
                    if (prod.RealQty != ProdListBasedOnBC.Sum(x => x.RealQty))
                    {

                        Message += string.Format(container, "RealQty", prod.RealQty, ProdListBasedOnBC.Sum(x => x.RealQty));
                    }

                    if (prod.REALQTY_IN != ProdListBasedOnBC.Sum(x => x.REALQTY_IN))
                    {
                        Message += string.Format(container, "RealQtyIn", prod.REALQTY_IN, ProdListBasedOnBC.Sum(x => x.REALQTY_IN));
                    }
                    if (prod.AltQty != ProdListBasedOnBC.Sum(x => x.AltQty))
                    {
                        Message += string.Format(container, "AltQty", prod.AltQty, ProdListBasedOnBC.Sum(x => x.AltQty));
                    }
                    if (Math.Abs(prod.AMOUNT - ProdListBasedOnBC.Sum(x => x.AMOUNT)) > 0.001M)
                    {
                        Message += string.Format(container, "Amount", prod.AMOUNT, ProdListBasedOnBC.Sum(x => x.AMOUNT));
                    }
                }
                if (Message != "Prod Detail Expansion Failed :")
                {
                    return false;
                }
            }


            return true;
        }
        /// <summary>
        /// Same comparison as ValidateQtyProdExpandValues, but the rate is part of the group key
        /// and the discount, tax and net fields are compared too. Quantities must match exactly,
        /// and money fields within 0.001. The same empty-Message rule decides the result.
        /// </summary>
        public bool ValidateProdExpandValues(TrnMainBaseModel MainObj, ref string Message)
        {
            if (MainObj.ProdListWithDetailInfo != null && MainObj.ProdListWithDetailInfo.Count > 0)
            {
                var grpByQty = MainObj.ProdListWithDetailInfo.GroupBy(x => new { x.MCODE, x.BC, x.RATE, x.ITEMDESC })
                .Select(x => new TTrnProd
                {
                    MCODE = x.Key.MCODE,
                    BC = x.Key.BC,
                    RATE = x.Key.RATE,
                    ITEMDESC = x.Key.ITEMDESC,
                    Quantity = x.Sum(y => y.Quantity),
                    RealQty = x.Sum(y => y.RealQty),
                    AltQty = x.Sum(y => y.AltQty),
                    REALQTY_IN = x.Sum(y => y.REALQTY_IN),
                    ALTQTY_IN = x.Sum(y => y.ALTQTY_IN),
                    AMOUNT = x.Sum(y => y.AMOUNT),
                    DISCOUNT = x.Sum(y => y.DISCOUNT),
                    SERVICETAX = x.Sum(y => y.SERVICETAX),
                    TAXABLE = x.Sum(y => y.TAXABLE),
                    NONTAXABLE = x.Sum(y => y.NONTAXABLE),
                    VAT = x.Sum(y => y.VAT),
                    INDDISCOUNT = x.Sum(y => y.INDDISCOUNT),
                    FLATDISCOUNT = x.Sum(y => y.FLATDISCOUNT),
                    LOYALTY = x.Sum(y => y.LOYALTY),
                    PROMOTION = x.Sum(y => y.PROMOTION),
                    NETAMOUNT = x.Sum(y => y.NETAMOUNT),
                    PrimaryDiscount = x.Sum(y => y.PrimaryDiscount),
                    FREEQTY = x.Sum(y => y.FREEQTY)
                });

                Message += "Prod Detail Expansion Failed :";
                foreach (var prod in grpByQty)
                {
                    if (prod.FREEQTY > 0)
                    {
                        // A group with free quantity is not compared; the other groups still are.
                        continue;
                    }

                    ObservableCollection<TrnProd> prodListBasedOnBC = new ObservableCollection<TrnProd>();
                    if (!string.IsNullOrEmpty(prod.BC))
                    {
                        prodListBasedOnBC = new ObservableCollection<TrnProd>(MainObj.ProdList.Where(x => x.MCODE == prod.MCODE && x.BC == prod.BC));
                    }
                    else
                    {
                        prodListBasedOnBC = new ObservableCollection<TrnProd>(MainObj.ProdList.Where(x => x.MCODE == prod.MCODE));
                    }

                    string container = Environment.NewLine + prod.ITEMDESC + " (" + prod.MCODE + ") Sum {0} : {1}, Detail {0} : {2}";

                    if (prod.Quantity != prodListBasedOnBC.Sum(x => x.Quantity))
                    {
                        Message += string.Format(container, "Qty", prod.Quantity, prodListBasedOnBC.Sum(x => x.Quantity));
                    }
                    if (prod.RealQty != prodListBasedOnBC.Sum(x => x.RealQty))
                    {

                        Message += string.Format(container, "RealQty", prod.RealQty, prodListBasedOnBC.Sum(x => x.RealQty));
                    }

                    if (prod.REALQTY_IN != prodListBasedOnBC.Sum(x => x.REALQTY_IN))
                    {
                        Message += string.Format(container, "RealQtyIn", prod.REALQTY_IN, prodListBasedOnBC.Sum(x => x.REALQTY_IN));
                    }
                    if (Math.Abs(prod.AMOUNT - prodListBasedOnBC.Sum(x => x.AMOUNT)) > 0.001M)
                    {
                        Message += string.Format(container, "Amount", prod.AMOUNT, prodListBasedOnBC.Sum(x => x.AMOUNT));
                    }
                    if (Math.Abs(prod.DISCOUNT - prodListBasedOnBC.Sum(x => x.DISCOUNT)) > 0.001M)
                    {
                        Message += string.Format(container, "Discount", prod.DISCOUNT, prodListBasedOnBC.Sum(x => x.DISCOUNT));
                    }
                    if (Math.Abs(prod.SERVICETAX - prodListBasedOnBC.Sum(x => x.SERVICETAX)) > 0.001M)
                    {
                        Message += string.Format(container, "ServiceTax", prod.SERVICETAX, prodListBasedOnBC.Sum(x => x.SERVICETAX));
                    }
                    if (Math.Abs(prod.TAXABLE - prodListBasedOnBC.Sum(x => x.TAXABLE)) > 0.001M)
                    {
                        Message += string.Format(container, "Taxable", prod.TAXABLE, prodListBasedOnBC.Sum(x => x.TAXABLE));
                    }
                    if (Math.Abs(prod.NONTAXABLE - prodListBasedOnBC.Sum(x => x.NONTAXABLE)) > 0.001M)
                    {
                        Message += string.Format(container, "NonTaxable", prod.NONTAXABLE, prodListBasedOnBC.Sum(x => x.NONTAXABLE));
                    }
                    if (Math.Abs(prod.VAT - prodListBasedOnBC.Sum(x => x.VAT)) > 0.001M)
                    {
                        Message += string.Format(container, "VAT", prod.VAT, prodListBasedOnBC.Sum(x => x.VAT));
                    }
                    if (Math.Abs(prod.NETAMOUNT - prodListBasedOnBC.Sum(x => x.NETAMOUNT)) > 0.001M)
                    {
                        Message += string.Format(container, "NetAmount", prod.NETAMOUNT, prodListBasedOnBC.Sum(x => x.NETAMOUNT));
                    }
                    if (Math.Abs(prod.INDDISCOUNT - prodListBasedOnBC.Sum(x => x.INDDISCOUNT)) > 0.001M)
                    {
                        Message += string.Format(container, "IndDiscount", prod.INDDISCOUNT, prodListBasedOnBC.Sum(x => x.INDDISCOUNT));
                    }
                    if (Math.Abs(prod.FLATDISCOUNT - prodListBasedOnBC.Sum(x => x.FLATDISCOUNT)) > 0.001M)
                    {
                        Message += string.Format(container, "FlatDiscount", prod.FLATDISCOUNT, prodListBasedOnBC.Sum(x => x.FLATDISCOUNT));
                    }
                    if (Math.Abs(prod.LOYALTY - prodListBasedOnBC.Sum(x => x.LOYALTY)) > 0.001M)
                    {
                        Message += string.Format(container, "Loyalty", prod.LOYALTY, prodListBasedOnBC.Sum(x => x.LOYALTY));
                    }
                    if (Math.Abs(prod.PROMOTION - prodListBasedOnBC.Sum(x => x.PROMOTION)) > 0.001M)
                    {
                        Message += string.Format(container, "Promotion", prod.PROMOTION, prodListBasedOnBC.Sum(x => x.PROMOTION));
                    }
                }
                if (Message != "Prod Detail Expansion Failed :")
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Maps a voucher type to a feature label, with "default" for any type not listed.
        /// </summary>
        private string getFeatureName(VoucherTypeEnum vouchertype)
        {
            string FeatureName = "";
            if (vouchertype == VoucherTypeEnum.SalesBill ||
                vouchertype == VoucherTypeEnum.GoodsReturnNote ||
                vouchertype == VoucherTypeEnum.SalesReturn ||
                vouchertype == VoucherTypeEnum.SalesReturnInvoice
                )
            {
                FeatureName = "sales";
            }
            else if (vouchertype == VoucherTypeEnum.PurchaseBill ||
                vouchertype == VoucherTypeEnum.PurchaseReturnChalan ||
                vouchertype == VoucherTypeEnum.PurchaseReturn)
            {
                FeatureName = "purchase";
            }
            else if (vouchertype == VoucherTypeEnum.BranchIn ||
                vouchertype == VoucherTypeEnum.BranchOut)
            {
                FeatureName = "branchout";
            }
            else if (vouchertype == VoucherTypeEnum.WarehouseOut ||
                vouchertype == VoucherTypeEnum.DFOrder)
            {
                FeatureName = "delivery";
            }
            else
            {
                FeatureName = "default";
            }
            return FeatureName;
        }

        /// <summary>
        /// For each returned line, reads how much of that item and batch the referenced bill still
        /// allows back, and fails when REALQTY_IN exceeds it. Sales-return lines outside "Main
        /// Warehouse", compared without case, are not checked. Any exception becomes the Message,
        /// including a REFBILL shorter than two characters.
        /// </summary>
        public bool validateReturnProd(TrnMainBaseModel Main, ref string Message, ConnectingUser cnUser)
        {
            try
            {
                using (SqlConnection cn = new SqlConnection(cnUser.userConnectionString))
                {

                    string MainTable = "TRNMAIN";
                    string SubTable = "TRNPROD";

                    // Bills numbered with "SI" are read from ABBMAIN and ABBPROD, all others from
                    // TRNMAIN and TRNPROD. Only these fixed names enter the SQL text, and every
                    // value is a bound parameter.
                    if (Main.REFBILL.Substring(0, 2) == "SI")
                    {
                        MainTable = "ABBMAIN";
                        SubTable = "ABBPROD";
                    }
                    foreach (var prod in Main.ProdList)
                    {
                        // P1 sums the bill's REALQTY for the item and batch in the fiscal year and
                        // division, from its Main or Proforma warehouse lines. P2 sums the
                        // REALQTY_IN already brought back by 'CN' vouchers referencing that bill,
                        // and no earlier return counts as 0. STOCK is the difference, so 10 sold
                        // with 3 returned leaves 7.
                        string sql = @$"SELECT  REALQTY-isnull(REALQTY_IN_R,0) STOCK
                            FROM
                            (
                            SELECT p2.REALQTY_IN_R,p2.MCODE_R,p1.* FROM 
                            (SELECT P.MCODE,sum(p.REALQTY)REALQTY,P.BATCH								
							FROM {SubTable} p WHERE VCHRNO=@REFBILL 
							and p.mcode =@MCODE and p.batch =@BATCH and p.phiscalid=@PhiscalID and p.DIVISION=@DIVISION and p.WAREHOUSE in('Main Warehouse','Proforma Warehouse')
							group by  P.MCODE,p.UNIT,P.BATCH) P1
                             LEFT JOIN (
							SELECT SUM(P.REALQTY_IN) REALQTY_IN_R,P.MCODE MCODE_R,P.BATCH BATCH_R FROM {SubTable} P 
							JOIN {MainTable} M ON M.VCHRNO=P.VCHRNO AND M.COMPANYID=P.COMPANYID 
                            WHERE  M.VoucherType = 'CN' AND ISNULL(M.REFBILL,'XXXX')=@REFBILL 
							and p.mcode =@MCODE and p.batch =@BATCH and p.phiscalid=@PhiscalID and p.DIVISION=@DIVISION							
							GROUP BY P.MCODE,P.BATCH,p.UNIT
                            ) P2 ON P1.MCODE=P2.MCODE_R AND P2.BATCH_R=P1.BATCH 
                          ) P ";

                        var stockQty = cn.ExecuteScalar<decimal>(sql, new { BATCH = prod.BATCH, MCODE = prod.MCODE,REFBILL= Main.REFBILL, WAREHOUSE = prod.WAREHOUSE,DIVISION= Main.DIVISION,PhiscalID= Main.PhiscalID });
                        if (Main.VoucherType != VoucherTypeEnum.SalesReturn || prod.WAREHOUSE.ToUpper() == "MAIN WAREHOUSE")
                        {
                            if (prod.REALQTY_IN > stockQty)
                            {
                                Message = "Item $" + prod.ITEMDESC + " Quantity Exceed the Invoice bill Quantity";
                                return false;
                            }
                        }
                    }
                    return true;
                }

            }

            catch (Exception ex)
            {
                Message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Sums ROUTQTY over lines that share a batch and code, then fails when that total exceeds
        /// any such line's STOCK. For example, two B1 lines of 3 and 4 against STOCK 6 give 7,
        /// which fails. Exceptions become the Message.
        /// </summary>
        public bool validateSelectedBatchWiseStock(TrnMainBaseModel Main, ref string Message, ConnectingUser cnUser)
        {
            try
            {
                var grpByBatch = Main.ProdList.GroupBy(x => new { x.BATCH, x.MCODE }).Select(x => new { BATCH = x.Key.BATCH, MCODE = x.Key.MCODE, Sum = x.Sum(item => item.ROUTQTY) });

                foreach (var item in Main.ProdList)
                {

                    // The line is compared with the group of its own batch and code.
                    var batchWiseStock = grpByBatch.ToList().Find(x => x.MCODE == item.MCODE && x.BATCH == item.BATCH).Sum;
                    if (batchWiseStock > item.STOCK)
                    {
                        Message = $"Item {item.ITEMDESC} quantity {batchWiseStock} exceed the stock {item.STOCK}";
                        return false;
                    }
                }

                return true;
            }

            catch (Exception ex)
            {
                Message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// For movement-type vouchers, turns each line into a pair: the original and a copy with
        /// quantities moved between the out and in fields. Lines of other types add nothing. The
        /// new list replaces ProdList only for the types tested after the loop. For the rest, the
        /// originals keep the warehouse set on them. A proforma or transfer without BILLTO or
        /// BILLTOADD returns false with no message.
        /// </summary>
        public bool FillWarehouse(TrnMainBaseModel TrnMainObj, ConnectingUser cnUser, ref string Message)
        {

            try
            {
                var billTo = TrnMainObj.BILLTO;
                var billToAdd = TrnMainObj.BILLTOADD;
                VoucherTypeEnum VoucherTypeObj = TrnMainObj.VoucherType;
                IList<TrnProd> productList = new List<TrnProd>();
                foreach (var prod in TrnMainObj.ProdList)
                {

                    // Proforma: the line leaves the user's warehouse, or "Free Warehouse" for free
                    // quantity. The copy enters "Proforma Warehouse" or "Proforma FreeWarehouse",
                    // with its out quantities moved to the in fields.
                    if (VoucherTypeObj == VoucherTypeEnum.ProformaInvoice)
                    {
                        if (billTo == "" || billToAdd == "")
                        {
                            return false;
                        }
                        if (prod.FREEQTY > 0)
                        {
                            prod.WAREHOUSE = "Free Warehouse";
                        }
                        else
                        {
                            prod.WAREHOUSE = cnUser.userProfile.userWarehouse;
                        }
                        productList.Add(prod);
                        var newProd = GlobalClass.CloneJson<TrnProd>(prod);
                        newProd.REALQTY_IN = prod.RealQty;
                        newProd.RealQty = 0;
                        newProd.ALTQTY_IN = prod.AltQty;
                        newProd.AltQty = 0;
                        if (newProd.FREEQTY > 0)
                        {
                            newProd.WAREHOUSE = "Proforma FreeWarehouse";
                        }
                        else
                        {
                            newProd.WAREHOUSE = "Proforma Warehouse";
                        }
                        productList.Add(newProd);
                    }
                    else if (VoucherTypeObj == VoucherTypeEnum.StockTransfer ||
                        VoucherTypeObj == VoucherTypeEnum.WarehouseReceive ||
                        VoucherTypeObj == VoucherTypeEnum.WarehouseReturn)
                    {
                        // Transfers: the original leaves BILLTO, and the copy enters BILLTOADD
                        // with RealQty and AltQty moved to the in fields.
                        if (billTo == "" || billToAdd == "")
                        {
                            return false;
                        }
                        prod.WAREHOUSE = billTo;
                        productList.Add(prod);
                        var newProd = GlobalClass.CloneJson<TrnProd>(prod);
                        newProd.REALQTY_IN = prod.RealQty;
                        newProd.RealQty = 0;
                        newProd.ALTQTY_IN = prod.AltQty;
                        newProd.AltQty = 0;
                        newProd.WAREHOUSE = billToAdd;
                        productList.Add(newProd);
                    }
                    else if (VoucherTypeObj == VoucherTypeEnum.WarehouseIn)
                    {
                        // WarehouseIn: the original enters MWAREHOUSE. The copy becomes an
                        // outgoing line for the item in the P fields (PMCODE, PDESCA, PUNIT,
                        // PBATCH) and carries ROUTQTY in its out quantities, in the same
                        // warehouse.
                        prod.WAREHOUSE = TrnMainObj.MWAREHOUSE;
                        productList.Add(prod);
                        var newProd = GlobalClass.CloneJson<TrnProd>(prod);
                        newProd.MCODE = prod.PMCODE;
                        newProd.ITEMDESC = prod.PDESCA;
                        newProd.REALQTY_IN = 0;
                        newProd.RealQty = newProd.ROUTQTY;
                        newProd.Quantity = newProd.ROUTQTY;
                        newProd.AltQty = newProd.ROUTQTY;
                        newProd.ALTQTY_IN = prod.AltQty;
                        newProd.BASEUNIT = prod.PUNIT;
                        newProd.UNIT = prod.PUNIT;
                        newProd.ALTUNIT = prod.PUNIT;
                        newProd.BATCH = string.IsNullOrEmpty(newProd.PBATCH) ? "" : newProd.PBATCH;
                        // The copy was made before this assignment, so the copy's RATE and ALTRATE
                        // come from its own PRATE. That is the line's PRATE as it was before being
                        // overwritten here.
                        prod.PRATE = prod.RATE;
                        newProd.RATE = newProd.PRATE;
                        newProd.ALTRATE = newProd.PRATE;
                        newProd.WAREHOUSE = TrnMainObj.MWAREHOUSE;
                        productList.Add(newProd);
                    }
                    else if (VoucherTypeObj == VoucherTypeEnum.DispatchOrder)
                    {
                        // DispatchOrder: the original is kept as is, and the copy turns its in
                        // quantities into out quantities at the proforma warehouses.
                        productList.Add(prod);
                        var newProd = GlobalClass.CloneJson<TrnProd>(prod);
                        newProd.REALQTY_IN = 0;
                        newProd.RealQty = prod.REALQTY_IN;
                        newProd.ALTQTY_IN = 0;
                        newProd.AltQty = prod.ALTQTY_IN;
                        if (newProd.FREEQTY > 0)
                        {
                            newProd.WAREHOUSE = "Proforma FreeWarehouse";
                        }
                        else
                        {
                            newProd.WAREHOUSE = "Proforma Warehouse";
                        }
                        productList.Add(newProd);
                    }
                    else if (VoucherTypeObj == VoucherTypeEnum.DWarehouseReturn)
                    {
                        // DWarehouseReturn: the copy enters MWAREHOUSE, using ADJUSTBATCH as its
                        // batch.
                        productList.Add(prod);
                        var newProd = GlobalClass.CloneJson<TrnProd>(prod);
                        newProd.REALQTY_IN = prod.RealQty;
                        newProd.RealQty = 0;
                        newProd.ALTQTY_IN = prod.AltQty;
                        newProd.AltQty = 0;
                        newProd.WAREHOUSE = TrnMainObj.MWAREHOUSE;
                        newProd.ADJUSTBATCH = prod.ADJUSTBATCH;
                        newProd.BATCH = prod.ADJUSTBATCH;
                        productList.Add(newProd);
                    }
                    else if (VoucherTypeObj == VoucherTypeEnum.DeliveryChalanReturn)
                    {
                        // DeliveryChalanReturn works like the proforma case, but the copy enters
                        // "DN Warehouse" or "DN FreeWarehouse".
                        if (prod.FREEQTY > 0)
                        {
                            prod.WAREHOUSE = "Free Warehouse";
                        }
                        else
                        {
                            prod.WAREHOUSE = cnUser.userProfile.userWarehouse;
                        }
                        productList.Add(prod);
                        var newProd = GlobalClass.CloneJson<TrnProd>(prod);
                        newProd.REALQTY_IN = prod.RealQty;
                        newProd.RealQty = 0;
                        newProd.ALTQTY_IN = prod.AltQty;
                        newProd.AltQty = 0;
                        if (newProd.FREEQTY > 0)
                        {
                            newProd.WAREHOUSE = "DN FreeWarehouse";
                        }
                        else
                        {
                            newProd.WAREHOUSE = "DN Warehouse";
                        }
                        productList.Add(newProd);
                    }
                    else if (VoucherTypeObj == VoucherTypeEnum.DispatchReturn)
                    {
                        // DispatchReturn: the copy turns in quantities into out quantities at the
                        // DN warehouses.
                        productList.Add(prod);
                        var newProd = GlobalClass.CloneJson<TrnProd>(prod);
                        newProd.REALQTY_IN = 0;
                        newProd.RealQty = prod.REALQTY_IN;
                        newProd.ALTQTY_IN = 0;
                        newProd.AltQty = prod.ALTQTY_IN;
                        if (newProd.FREEQTY > 0)
                        {
                            newProd.WAREHOUSE = "DN FreeWarehouse";
                        }
                        else
                        {
                            newProd.WAREHOUSE = "DN Warehouse";
                        }
                        productList.Add(newProd);
                    }
                    else if (VoucherTypeObj == VoucherTypeEnum.SalesChalan)
                    {
                        // SalesChalan: the original leaves MWAREHOUSE, or the proforma free
                        // warehouse for free quantity, and the copy enters the same warehouse. The
                        // pair is kept only when REFBILL starts with "PP".
                        if (prod.FREEQTY > 0)
                        {
                            prod.WAREHOUSE = "Proforma FreeWarehouse";
                        }
                        else
                        {
                            prod.WAREHOUSE = TrnMainObj.MWAREHOUSE;
                        }
                        productList.Add(prod);
                        var newProd = GlobalClass.CloneJson<TrnProd>(prod);
                        newProd.REALQTY_IN = prod.RealQty;
                        newProd.RealQty = 0;
                        newProd.ALTQTY_IN = prod.AltQty;
                        newProd.AltQty = 0;
                        productList.Add(newProd);
                    }
                }

                // && binds tighter than ||, so only SalesChalan needs a REFBILL starting with
                // "PP", and the other types replace the list unconditionally. A SalesChalan
                // REFBILL shorter than two characters throws, and the catch below reports it.
                if (VoucherTypeObj == VoucherTypeEnum.StockTransfer ||
                    VoucherTypeObj == VoucherTypeEnum.WarehouseReturn ||
                    VoucherTypeObj == VoucherTypeEnum.WarehouseIn ||
                    VoucherTypeObj == VoucherTypeEnum.ProformaInvoice ||
                    VoucherTypeObj == VoucherTypeEnum.DispatchOrder ||
                    VoucherTypeObj == VoucherTypeEnum.DispatchReturn ||
                    VoucherTypeObj == VoucherTypeEnum.DWarehouseReturn ||
                    VoucherTypeObj == VoucherTypeEnum.WarehouseReceive ||
                    VoucherTypeObj == VoucherTypeEnum.DeliveryChalanReturn ||
                    VoucherTypeObj == VoucherTypeEnum.SalesChalan && TrnMainObj.REFBILL != null && TrnMainObj.REFBILL.Substring(0, 2) == "PP")
                {
                    // A new collection is built, so references held to the old ProdList still see
                    // the original lines.
                    TrnMainObj.ProdList = new ObservableCollection<TrnProd>(productList);
                }
                return true;
            }
            catch (Exception ex)
            {
                Message = "Warehous error " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Per-type checks of the ledger rows. Sums are compared as exact decimals with no
        /// tolerance, and types without a case pass.
        /// </summary>
        public bool ValidateTrnTran(IList<TrnTran> TrnTranList, VoucherTypeEnum VoucherType, ref string Message)
        {
            switch (VoucherType)
            {
                case VoucherTypeEnum.JournalVoucher:
                    if (TrnTranList == null || TrnTranList.Count < 1)
                    {
                        Message = "Tran List cannot be empty.";
                        return false;
                    }

                    // Only rows with an account count. For example, debits of 100 against credits
                    // of 60 and 40 sum to 0 and pass.
                    var count2 = TrnTranList.Where(tran => tran.A_ACID != null).ToList();

                    if (count2 == null || count2.Count == 0)
                    {
                        Message = "Tran List cannot be empty for Journal Voucher.";
                        return false;
                    }
                    if (count2.Sum(x => x.DRAMNT - x.CRAMNT) != 0)
                    {
                        Message = "Debit Amount does not match with Credit Amount";
                        return false;
                    }
                    foreach (var item in count2)
                    {
                        if (item != null)
                        {

                            // The sub-ledger rows of a debit row must carry its debit and credit
                            // totals.
                            if (item.SubledgerTranList != null && item.SubledgerTranList.Count > 0 && item.DRAMNT != 0)
                            {
                                if (item.SubledgerTranList.Sum(sub => sub.CRAMNT) != item.CRAMNT)
                                {
                                    Message = "Sub ledger total donot match with Credit amount";
                                    return false;
                                }
                                if (item.SubledgerTranList.Sum(sub => sub.DRAMNT) != item.DRAMNT)
                                {
                                    Message = "Sub ledger total donot match with Debit amount";
                                    return false;
                                }
                            }
                        }
                    }
                    break;
                case VoucherTypeEnum.CreditNote:
                    if (TrnTranList == null || TrnTranList.Count < 1)
                    {
                        Message = "Tran List cannot be empty.";
                        return false;
                    }

                    // A credit note needs at least one row with a debit above zero.
                    var count = TrnTranList.Where(x => x.DRAMNT > 0).ToList();
                    if (count == null || count.Count < 1)
                    {
                        Message = "Tran List cannot be empty.";
                        return false;
                    }
                    break;
                case VoucherTypeEnum.DebitNote:
                    if (TrnTranList == null || TrnTranList.Count < 1)
                    {
                        Message = "Tran List cannot be empty.";
                        return false;
                    }

                    // A debit note needs at least one row with a credit above zero.
                    var count1 = TrnTranList.Where(x => x.CRAMNT > 0).ToList();
                    if (count1 == null || count1.Count < 1)
                    {
                        Message = "Tran List cannot be empty.";
                        return false;
                    }
                    break;
                case VoucherTypeEnum.StockJournal:
                    if (TrnTranList == null || TrnTranList.Count < 1)
                    {
                        Message = "Tran List cannot be empty.";
                        return false;
                    }

                    // Stock journals follow the journal's account-row and balance rules, without
                    // the sub-ledger check.
                    var stock = TrnTranList.Where(tran => tran.A_ACID != null).ToList();

                    if (stock == null || stock.Count == 0)
                    {
                        Message = "Tran List cannot be empty for Journal Voucher.";
                        return false;
                    }
                    if (stock.Sum(x => x.DRAMNT - x.CRAMNT) != 0)
                    {
                        Message = "Debit Amount does not match with Credit Amount";
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Overwrites PhiscalID with the logged-in user's current fiscal year and always returns
        /// true.
        /// </summary>
        public bool UpdateRequireFields(TrnMainBaseModel trnmain, ConnectingUser connectingUser)
        {

            trnmain.PhiscalID = connectingUser.userProfile.PhiscalYearInfo.PhiscalID;

            var VoucherTypeObj = trnmain.VoucherType;

            return true;
        }

        /// <summary>
        /// Reads the fiscal year row for phiscalid and requires trndate to lie between BeginDate
        /// and EndDate, both inclusive. A missing row leaves data null, and the member access then
        /// throws. The catch turns that into the exception text. The connection comes from the
        /// connectingUser field.
        /// </summary>
        public bool ValidateTrnDate(DateTime trndate, VoucherTypeEnum VoucherType, string prefix, ref string Message, string division, string phiscalid)
        {
            try
            {
                using (SqlConnection cn = new SqlConnection(connectingUser.userConnectionString))
                {
                    var Query = "select * from PhiscalYear where PhiscalID = @PhiscalID";
                    var data = cn.Query(Query, new { PhiscalID = phiscalid }).FirstOrDefault();

                    if (trndate > data.EndDate)
                    {
                        Message = "Transaction Date is greater than Fiscal year end date";
                        return false;
                    }
                    if (trndate < data.BeginDate)
                    {
                        Message = "Transaction Date is less than Fiscal year begin date";
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Message = ex.Message;
                return false;
            }
        }





        /// <summary>
        /// Rebuilds TrntranList: each row with an AccountItem becomes two opposite rows through
        /// AddInTran, with TRNAC as the counter account. Rows without an AccountItem are dropped.
        /// AsEnumerable returns the same collection, so tranItems still holds the old rows after
        /// the field is replaced.
        /// </summary>
        public void PrepareTranListForIEVouchers()
        {
            var tranItems = TrnMainObj.TrntranList.AsEnumerable();
            TrnMainObj.TrntranList = new ObservableCollection<TrnTran>();
            foreach (var tranItem in tranItems)
            {
                if (tranItem.AccountItem != null)
                {
                    if (tranItem.SubledgerTranList != null && tranItem.SubledgerTranList.Count > 0)
                    {
                        // Builds this row's sub-ledger rows into _tempList, which AddInTran
                        // attaches to the second row. The reset afterwards means a following row
                        // without sub-ledgers passes null.
                        PrepareSubLedgerList(tranItem.SubledgerTranList, tranItem.AccountItem.ACID, tranItem.MultiJournalSno);
                    }
                    AddInTran(tranItem.AccountItem, tranItem.A_ACID, tranItem.CRAMNT, tranItem.DRAMNT, tranItem.NARATION, TrnMainObj.TRNAC, tranItem.CostCenter, _tempList);
                    _tempList = null;
                }
            }
        }
        /// <summary>
        /// Scratch list shared by three methods. PrepareSubLedgerList creates it, AddSubledger
        /// fills it, and PrepareTranListForIEVouchers hands it to AddInTran and clears it.
        /// AddSubledger called while it is null throws.
        /// </summary>
        private ObservableCollection<TSubLedgerTran> _tempList;

        /// <summary>
        /// Appends a pair of rows between a_acid and b_acid. For debit notes and purchase returns,
        /// the first row debits b_acid with crAmnt and the second credits a_acid. For credit notes
        /// and sales returns, the first credits b_acid with drAmnt and the second debits a_acid.
        /// For example, a debit-note CRAMNT of 500 on X with TRNAC T gives T DR 500 and X CR 500.
        /// Other types keep default ids and amounts.
        /// </summary>
        public void AddInTran(TAcList acListObj, string a_acid, decimal crAmnt, decimal drAmnt, string naration, string b_acid, string costceter, ObservableCollection<TSubLedgerTran> subledgerList)
        {
            // ChequeDate is written as month/day/year text, or null when the voucher has no cheque
            // date.
            var trnTranObj = new TrnTran()
            {
                VCHRNO = TrnMainObj.VCHRNO,
                CHALANNO = TrnMainObj.CHALANNO,
                DIVISION = TrnMainObj.DIVISION,
                PhiscalID = TrnMainObj.PhiscalID,
                VoucherType = TrnMainObj.VoucherType,
                NARATION = naration,
                CostCenter = costceter,
                AccountItem = acListObj,
                ChequeNo = TrnMainObj.CHEQUENO,
                ChequeDate = TrnMainObj.CHEQUEDATE?.ToString("MM/dd/yyyy")
            };
            string firstTranAcid, secondTranAcid;

            if (TrnMainObj.VoucherType == VoucherTypeEnum.DebitNote ||
                TrnMainObj.VoucherType == VoucherTypeEnum.PurchaseReturn)
            {
                firstTranAcid = b_acid;
                secondTranAcid = a_acid;
                trnTranObj.A_ACID = firstTranAcid;
                trnTranObj.B_ACID = secondTranAcid;
                trnTranObj.DRAMNT = crAmnt;
                trnTranObj.CRAMNT = 0;
            }
            else if (TrnMainObj.VoucherType == VoucherTypeEnum.CreditNote ||
                TrnMainObj.VoucherType == VoucherTypeEnum.SalesReturn)
            {
                firstTranAcid = b_acid;
                secondTranAcid = a_acid;
                trnTranObj.A_ACID = firstTranAcid;
                trnTranObj.B_ACID = secondTranAcid;
                trnTranObj.DRAMNT = 0;
                trnTranObj.CRAMNT = drAmnt;
            }

            // Rows go into TrnMainObj.TrntranList, which PrepareTranListForIEVouchers has just
            // replaced. Only the second row carries the sub-ledger list.
            TrnMainObj.TrntranList.Add(trnTranObj);
            var trnTranObjSecond = new TrnTran()
            {
                VCHRNO = TrnMainObj.VCHRNO,
                CHALANNO = TrnMainObj.CHALANNO,
                DIVISION = TrnMainObj.DIVISION,
                PhiscalID = TrnMainObj.PhiscalID,
                VoucherType = TrnMainObj.VoucherType,
                NARATION = naration,
                CostCenter = costceter,
                SubledgerTranList = subledgerList,
                AccountItem = acListObj,
                ChequeNo = TrnMainObj.CHEQUENO,
                ChequeDate = TrnMainObj.CHEQUEDATE?.ToString("MM/dd/yyyy")
            };

            if (TrnMainObj.VoucherType == VoucherTypeEnum.DebitNote ||
                TrnMainObj.VoucherType == VoucherTypeEnum.PurchaseReturn)
            {
                secondTranAcid = b_acid;
                firstTranAcid = a_acid;
                trnTranObjSecond.A_ACID = firstTranAcid;
                trnTranObjSecond.B_ACID = secondTranAcid;
                trnTranObjSecond.DRAMNT = 0;
                trnTranObjSecond.CRAMNT = crAmnt;
            }
            else if (TrnMainObj.VoucherType == VoucherTypeEnum.CreditNote ||
                TrnMainObj.VoucherType == VoucherTypeEnum.SalesReturn)
            {
                secondTranAcid = b_acid;
                firstTranAcid = a_acid;
                trnTranObjSecond.A_ACID = firstTranAcid;
                trnTranObjSecond.B_ACID = secondTranAcid;
                trnTranObjSecond.DRAMNT = drAmnt;
                trnTranObjSecond.CRAMNT = 0;
            }
            TrnMainObj.TrntranList.Add(trnTranObjSecond);
        }

        /// <summary>
        /// Starts a fresh _tempList and adds one row per entry that has a SubledgerItem, with the
        /// parent row's ACID as counter account. It iterates a ToList snapshot of the entries.
        /// </summary>
        public void PrepareSubLedgerList(ObservableCollection<TSubLedgerTran> sltList, string selectedRowAcid, decimal mjs)
        {
            _tempList = new ObservableCollection<TSubLedgerTran>();
            foreach (var item in sltList.ToList())
            {
                if (item.SubledgerItem != null)
                {

                    AddSubledger(item.SubledgerItem, item.A_ACID, item.DRAMNT, item.CRAMNT, item.NARATION, selectedRowAcid, mjs);
                }
            }
        }

        /// <summary>
        /// Keeps only the debit for debit notes and purchase returns, and only the credit for
        /// credit notes and sales returns. Other types leave both amounts at their defaults. The
        /// row goes into _tempList, so PrepareSubLedgerList must have created that list first.
        /// </summary>
        public void AddSubledger(TSubLedger slObj, string a_acid, decimal drAmnt, decimal crAmnt, string naration, string b_acid, decimal multiJournalSno)
        {
            var subLedgerTran = new TSubLedgerTran()
            {
                VCHRNO = TrnMainObj.VCHRNO,
                CHALANNO = TrnMainObj.CHALANNO,
                DIVISION = TrnMainObj.DIVISION,
                PhiscalID = TrnMainObj.PhiscalID,
                VoucherType = TrnMainObj.VoucherType,
                SubledgerItem = slObj,
                NARATION = naration,
                MultiJournalSno = multiJournalSno,
                A_ACID = a_acid,
                B_ACID = b_acid,
            };

            if (TrnMainObj.VoucherType == VoucherTypeEnum.DebitNote ||
                TrnMainObj.VoucherType == VoucherTypeEnum.PurchaseReturn)
            {
                subLedgerTran.DRAMNT = drAmnt;
                subLedgerTran.CRAMNT = 0;
            }
            else if (TrnMainObj.VoucherType == VoucherTypeEnum.CreditNote ||
                TrnMainObj.VoucherType == VoucherTypeEnum.SalesReturn)
            {
                subLedgerTran.DRAMNT = 0;
                subLedgerTran.CRAMNT = crAmnt;
            }
            _tempList.Add(subLedgerTran);
        }

    }

}
