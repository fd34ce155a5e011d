namespace BelneRa.BusinessModels
{
    /// <summary>
    /// AdvanceAdjustmentParam
    /// </summary>
    public class AdvanceAdjustmentParam
    {
        /// <summary>
        /// Get/Set AdjustmentType
        /// </summary>
        public string AdjustmentType { get; set; }

        /// <summary>
        /// Get/Set PartialAmount
        /// </summary>
        public decimal PartialAmount { get; set; }
    }
}
