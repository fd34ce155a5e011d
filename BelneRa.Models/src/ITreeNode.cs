using System.Collections.Generic;

namespace BelneRa.Models
{
    /// <summary>
    /// A node of a filterable tree (locations, accounts).
    /// </summary>
    public interface ITreeNode
    {
        string NodeID { get; }
        ITreeNode Parent { get; set; }
        bool IsMatch { get; set; }
        bool IsExpanded { get; set; }
        void ApplyCriteria(string criteria, Stack<ITreeNode> ancestors);
        void Search(string criteria);
    }
}
