using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BelneRa.Models
{
    /// <summary>
    /// An account (RMD_ACLIST row) as a node of the account tree. PARENT_CODE is the parent's ACID
    /// as the account screens name it (the PARENT column); setting the Parent node also sets it.
    /// Members marked IgnoreProperty(true) hold tree state rather than account data.
    /// </summary>
    public class Account : TAcList, ITreeNode
    {
        private ITreeNode _Parent;
        private bool _IsMatch;
        private bool _IsExpanded;

        [IgnoreProperty(true)]
        public string PARENT_CODE { get { return PARENT; } set { PARENT = value; } }

        [IgnoreProperty(true)]
        public bool IsGroup { get { return TYPE == "G"; } }

        [IgnoreProperty(true)]
        public string NodeID { get { return ACID; } }

        [IgnoreProperty(true)]
        public ITreeNode Parent
        {
            get { return _Parent; }
            set
            {
                _Parent = value;
                if (value != null)
                    PARENT = value.NodeID;
                OnPropertyChanged("Parent");
            }
        }

        [IgnoreProperty(true)]
        public ObservableCollection<ITreeNode> Children { get; set; } = new ObservableCollection<ITreeNode>();

        [IgnoreProperty(true)]
        public bool IsMatch { get { return _IsMatch; } set { _IsMatch = value; OnPropertyChanged("IsMatch"); } }

        [IgnoreProperty(true)]
        public bool IsExpanded { get { return _IsExpanded; } set { _IsExpanded = value; OnPropertyChanged("IsExpanded"); } }

        private bool IsCriteriaMatched(string criteria)
        {
            return string.IsNullOrEmpty(criteria) || (ACNAME ?? "").ToUpper().Contains(criteria.ToUpper());
        }

        /// <summary>
        /// Depth-first filter on ACNAME, as Location.ApplyCriteria: a match marks every ancestor as
        /// matched and expands them when criteria is non-empty.
        /// </summary>
        public void ApplyCriteria(string criteria, Stack<ITreeNode> ancestors)
        {
            IsMatch = IsCriteriaMatched(criteria);
            if (IsMatch)
            {
                foreach (var ancestor in ancestors)
                {
                    ancestor.IsMatch = true;
                    ancestor.IsExpanded = !string.IsNullOrEmpty(criteria);
                }
            }
            ancestors.Push(this);
            foreach (ITreeNode child in Children)
                child.ApplyCriteria(criteria, ancestors);
            ancestors.Pop();
        }

        /// <summary>
        /// Marks the first matching node on each branch, and its ancestors as matched and expanded.
        /// </summary>
        public void Search(string criteria)
        {
            IsMatch = IsCriteriaMatched(criteria);
            if (IsMatch)
            {
                for (var p = Parent; p != null; p = p.Parent)
                {
                    p.IsMatch = true;
                    p.IsExpanded = true;
                }
                return;
            }
            foreach (var c in Children)
                c.Search(criteria);
        }
    }
}
