namespace BelneRa.Models
{
    /// <summary>
    /// An RMD_SUBLEDGER row; the same row as subLedger (SERIAL, ACID, ACNAME, ACCODE).
    /// </summary>
    public class TSubLedger : subLedger
    {
    }
}
