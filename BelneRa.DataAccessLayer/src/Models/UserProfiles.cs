using System.Collections.Generic;

namespace BelneRa.Models
{
    /// <summary>
    /// A USERPROFILES row: the signed-in user (GlobalClass.CurUser) and the divisions that user
    /// may work in.
    /// </summary>
    public class UserProfiles : BaseModel
    {
        public string UNAME { get; set; }
        public List<string> divisions { get; set; } = new List<string>();
    }
}
