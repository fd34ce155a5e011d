namespace BelneRa.Models
{
    /// <summary>
    /// A FunctionRequest that also names who sends it and in which session, for the activity log
    /// that BaseDataAccess.SaveInDatabase writes. mode is "add" or "edit" (SalesTerminal also
    /// uses "query").
    /// </summary>
    public class RequstData<T> : FunctionRequest<T>
    {
        public string requestUser { get; set; }
        public int requestSession { get; set; }
    }
}
