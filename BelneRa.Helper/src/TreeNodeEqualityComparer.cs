/*
 * Matches ITreeNode objects by NodeID rather than by reference, so two node objects with the same
 * id count as one in sets, Distinct or dictionary keys.
 */
using System.Collections.Generic;
using BelneRa.Models;


namespace BelneRa.Helper
{
    public class TreeNodeEqualityComparer : IEqualityComparer<ITreeNode>
    {


     
        public int GetHashCode(ITreeNode co)
        {
            // A null node hashes to 0.
            if (co == null)
                return 0;
            return co.NodeID.GetHashCode();
        }

        public bool Equals(ITreeNode x1, ITreeNode x2)
        {
            if (ReferenceEquals(x1, x2))
                return true;
            if (ReferenceEquals(x1, null) || ReferenceEquals(x2, null))
                return false;
            return (x1.NodeID == x2.NodeID);
        }
    }

}
