using System.Collections.Generic;

namespace BelneRa.Models
{
    /// <summary>
    /// A sales terminal with the products mapped to it (COUNTERPRODUCT rows), as the terminal
    /// screen edits it.
    /// </summary>
    public class SalesTerminal : TSalesTerminal
    {
        public List<TCounterProduct> CounterProductList { get; set; }

        /// <summary>
        /// Copies the SALESTERMINAL columns into baseObj and returns it, so the row can be saved
        /// without the product list.
        /// </summary>
        public TSalesTerminal getBaseObject(TSalesTerminal baseObj)
        {
            foreach (var prop in typeof(TSalesTerminal).GetProperties())
            {
                if (prop.CanWrite)
                {
                    prop.SetValue(baseObj, prop.GetValue(this));
                }
            }
            return baseObj;
        }
    }
}
