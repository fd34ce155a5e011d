namespace BelneRa.BusinessModels
{
    /// <summary>
    /// Multiple Voucher List
    /// </summary>
    public class MultipleVoucherList
    {
        /// <summary>
        /// Get/Set BEAT
        /// </summary>
        public string BEAT { get; set; }

        /// <summary>
        /// Get/Set DSM
        /// </summary>
        public string DSM { get; set; }

        /// <summary>
        /// Get/Set FROMCOMPANY
        /// </summary>
        public string FROMCOMPANY { get; set; }

        /// <summary>
        /// Get/Set ORDERDATE
        /// </summary>
        public string ORDERDATE { get; set; }

        /// <summary>
        /// Get/Set REFNO
        /// </summary>
        public string REFNO { get; set; }

        /// <summary>
        /// Get/Set REMARKS
        /// </summary>
        public string REMARKS { get; set; }

        /// <summary>
        /// Get/Set RETAILERNAME
        /// </summary>
        public string RETAILERNAME { get; set; }

        /// <summary>
        /// Get/Set TIMESTAMP
        /// </summary>
        public string TIMESTAMP { get; set; }

        /// <summary>
        /// Get/Set TOCOMPNAY
        /// </summary>
        public string TOCOMPNAY { get; set; }
    }
}
