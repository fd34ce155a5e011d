/*
 * An item record over plain backing fields. It does not derive from BaseModel, so no setter sends
 * a change notice. MENUCODE is the only property that changes what it is given.
 */
using System;

namespace BelneRa.Models
{
    public class Item
    {
        string _MCODE;
        string _MENUCODE;
        string _DESCA;
        string _BARCODE;
        decimal _RATE;
        decimal _PRATE;
        string _UNIT;
        decimal _QUANTITY;
        Boolean _ISVAT;
        Boolean _ISSERVICECHARGE;
        Boolean _IsCheckItem;

       
        /// <summary>
        /// MCODE stores null as given, unlike MENUCODE.
        /// </summary>
        public string MCODE
        {
            get { return _MCODE; }
            set { _MCODE = value; }
        }
        /// <summary>
        /// An assigned null becomes string.Empty, so after any assignment MENUCODE never reads
        /// null. A new Item still reads null until it is set, because _MENUCODE has no initializer.
        /// </summary>
        public string MENUCODE
        {
            get { return _MENUCODE; }
            set { _MENUCODE = value == null ? string.Empty : value; }
        }
        public string DESCA
        {
            get { return _DESCA; }
            set { _DESCA = value; }
        }
        public string BARCODE
        {
            get { return _BARCODE; }
            set { _BARCODE = value; }
        }
        public decimal RATE
        {
            get { return _RATE; }
            set { _RATE = value; }
        }
        public decimal PRATE
        {
            get { return _PRATE; }
            set { _PRATE = value; }
        }
        public string UNIT
        {
            get { return _UNIT; }
            set { _UNIT = value; }
        }
        public decimal QUANTITY
        {
            get { return _QUANTITY; }
            set { _QUANTITY = value; }
        }
        /// <summary>
        /// ISVAT is a bool here, while ItemProduct.ISVAT is an int, so mapping between the two
        /// needs a conversion.
        /// </summary>
        public bool ISVAT
        {
            get { return _ISVAT; }
            set { _ISVAT = value; }
        }
        public Boolean ISSERVICECHARGE
        {
            get { return _ISSERVICECHARGE; }
            set { _ISSERVICECHARGE = value; }
        }
        public Boolean IsCheckItem
        {
            get { return _IsCheckItem; }
            set { _IsCheckItem = value; }
        }
        public int PTYPE { get; set; }

    }
}
