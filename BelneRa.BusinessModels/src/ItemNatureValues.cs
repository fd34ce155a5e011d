namespace BelneRa.BusinessModels
{
    /// <summary>
    /// PTYPE.NATURETYPE values of an item. Vehicles are the serialised nature (1): each unit has
    /// its own BARCODE_DETAIL row (engine and chassis number), which the loaders read back for
    /// NATURETYPE 1.
    /// </summary>
    public enum ItemNatureValues
    {
        VEHICLE = 1
    }
}
