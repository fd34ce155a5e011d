namespace BelneRa.BusinessModels
{
    /// <summary>
    /// One progress report of a long save (the day end's IProgress&lt;ProgressModel&gt;): a caption
    /// to show, and the share of the bar to add.
    /// </summary>
    public class ProgressModel
    {
        public string Caption { get; set; }
        public double ProgressIncrement { get; set; }
    }
}
