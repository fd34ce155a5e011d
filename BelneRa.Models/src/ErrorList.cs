using System.Collections.Generic;

namespace BelneRa.Models
{
    /// <summary>
    /// Collects the errors that no handler took.
    /// </summary>
    public class ErrorList
    {
        public List<VellenoExceptionArgs> Errors { get; set; } = new List<VellenoExceptionArgs>();
    }
}
