/*
 * Plain data classes for a load chart: a header with driver, vehicle, route and total figures,
 * plus two child lists, one of item lines and one of referenced bills. None of the classes raises
 * change notifications or computes anything; every total is a stored value. Each class has an
 * empty constructor, so the child lists stay null until assigned.
 */
namespace BelneRa.Models
{
    public class LoadChart
    {
        public string VOUCHERNO { get; set; }
        public string guid { get; set; }
        public DateTime DATE { get; set; }
        public string DIVISION { get; set; }
        public string DRIVERNAME { get; set; }
        public string VEHICLENO { get; set; }
        public string DRIVERLISCENSENO { get; set; }
        public string SALESMANNAME { get; set; }
        public string ROUTENO { get; set; }
        /// <summary>
        /// The totals are stored as given and are never summed from ITEMSUMMARY, so they can differ
        /// from the item lines unless the code that fills them keeps them equal.
        /// </summary>
        public decimal TOTALWEIGHT { get; set; }
        public decimal TOTALNUMBEROFBILLS { get; set; }
        public decimal TOTALTAXABLE { get; set; }
        public decimal TOTALAMOUNT { get; set; }
        public string PHISCALID { get; set; }
        public string BILLTYPE { get; set; }
        /// <summary>
        /// Neither list is created by the constructor, so both are null on a new LoadChart until a
        /// caller assigns them.
        /// </summary>
        public List<LoadChartItem> ITEMSUMMARY { get; set; }
        public List<LoadChartRefBill> REFBILL { get; set; }
        public string TRANSPORTNAME { get; set; }
        public string REMARKS { get; set; }
        public decimal TOTALQUANTITY { get; set; }
        public decimal TOTALREMANINGQTY { get; set; }
        public decimal TOTALACTUALQTY { get; set; }

        public string MODE { get; set; }
        public DateTime ENTRYDATE { get; set; }

        public string USER { get; set; }

        /// <summary>
        /// Leaves every member at its default: strings and lists null, decimals zero, and DATE and
        /// ENTRYDATE at DateTime.MinValue.
        /// </summary>
        public LoadChart()
        {

        }


    }

    public class LoadChartItem
    {
        /// <summary>
        /// Each line repeats its header's VOUCHERNO; this class holds no reference back to the
        /// LoadChart itself.
        /// </summary>
        public string VOUCHERNO { get; set; }
        public string MCODE { get; set; }
        public string guid { get; set; }
        public string ITEMDESC { get; set; }
        public string BATCH { get; set; }
        public decimal MRP { get; set; }
        public string MFGDATE { get; set; }
        public string EXPDATE { get; set; }
        public decimal QUANTITY { get; set; }
        public decimal WEIGHT { get; set; }
        public decimal NETAMOUNT { get; set; }
        public decimal CLD { get; set; }
        public decimal PCS { get; set; }
        public decimal ALTERNATEQUANTIY { get; set; }
        public decimal BASEQUANTITY { get; set; }
        public decimal RemainingQty { get; set; }
        public decimal RemainingStock { get; set; }
        public decimal ActualQty { get; set; }
        public decimal CONFACTOR { get; set; }
        public int SNO { get; set; }
        public string MENUCODE { get; set; }
        public string UPC { get; set; }
        public LoadChartItem()
        {

        }
    }
    public class LoadChartRefBill
    {
        public string REFBILL { get; set; }
        public string VOUCHERNO { get; set; }
        /// <summary>
        /// STAMP is a DateTime while TRNDATE is kept as a string, so the two dates are held in
        /// different forms.
        /// </summary>
        public DateTime STAMP { get; set; }
        public string ClientName { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string VATNO { get; set; }
        public string TRNDATE { get; set; }
        public string BILLTO { get; set; }
        public LoadChartRefBill()
        {


        }
    }
}
