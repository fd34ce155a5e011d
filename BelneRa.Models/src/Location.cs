/*
 * Adapts a location record into a node for a searchable tree view and validates its input fields.
 * Nodes link downward through Children and upward through Parent, and tree filtering walks these
 * links: ApplyCriteria does a depth-first pass that carries the path from the root on a stack,
 * while Search stops at the first match on each branch and climbs Parent links instead. Both set
 * IsMatch and IsExpanded on the nodes they visit. A second, separate class holds a flat
 * four-string location record.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace BelneRa.Models
{

    public class Location : TLocation, System.ComponentModel.IDataErrorInfo, ITreeNode
    {
        private bool _IsExpanded;
        private bool _IsSelected;
        private Location _Parent;
        private ObservableCollection<ITreeNode> _Children;

        public Location()
        {

            Children = new ObservableCollection<ITreeNode>();
        }


        /// <summary>
        /// Copies the fifteen listed properties from baseObject; any other TLocation member keeps
        /// its default. Children is always a new empty collection, so the copy has no child nodes
        /// and no Parent.
        /// </summary>
        public Location(TLocation baseObject)
        {
            NAME = baseObject.NAME;
            ADDRESS = baseObject.ADDRESS;
            PHONE = baseObject.PHONE;
            REMARKS = baseObject.REMARKS;
            ISDEFAULT = baseObject.ISDEFAULT;
            IsAdjustment = baseObject.IsAdjustment;

            AdjustmentAcc = baseObject.AdjustmentAcc;
            ISVIRTUAL = baseObject.ISVIRTUAL;
            VIRTUAL_PARENT = baseObject.VIRTUAL_PARENT;
            DIVISION = baseObject.DIVISION;

            ISDELWARE = baseObject.ISDELWARE;
            PARENT = baseObject.PARENT;
            TYPE = baseObject.TYPE;
            WAREHOUSE = baseObject.WAREHOUSE;
            DESCRIPTION = baseObject.DESCRIPTION;
            Children = new ObservableCollection<ITreeNode>();
        }

        /// <summary>
        /// IsGroup is true once Children holds any node, but adding children raises no change for
        /// IsGroup itself.
        /// </summary>
        [IgnoreProperty(true)]
        public bool IsGroup { get { return Children.Count() > 0; } }

        [IgnoreProperty(true)]
        public bool IsExpanded { get { return _IsExpanded; } set { _IsExpanded = value; OnPropertyChanged("IsExpanded"); } }

        [IgnoreProperty(true)]
        public bool IsSelected { get { return _IsSelected; } set { _IsSelected = value; OnPropertyChanged("IsSelected"); } }

        /// <summary>
        /// Parent is stored in _IParent, which Search and ExpandParent follow upward to reach the
        /// root.
        /// </summary>
        [IgnoreProperty(true)]
        public ITreeNode Parent { get { return _IParent; } set { _IParent = value; OnPropertyChanged("Parent"); } }

        [IgnoreProperty(true)]
        public ObservableCollection<ITreeNode> Children { get { return _Children; } set { _Children = value; OnPropertyChanged("Children"); } }
        /// <summary>
        /// NodeName, NodeID and NodeCode all return NAME, so two locations with the same name give
        /// the same ID.
        /// </summary>
        [IgnoreProperty(true)]
        public string NodeName { get { return NAME; } }
        [IgnoreProperty(true)]

        public string NodeID { get { return NAME; } }
        [IgnoreProperty(true)]
        public string NodeCode
        {
            get { return NAME; }
        }

        /// <summary>
        /// Error is always empty, so only the per-column indexer reports problems.
        /// </summary>
        public string Error
        {

            get { return ""; }
        }

        public bool Isfocused { get { return _Isfocused; } set { _Isfocused = value; OnPropertyChanged("Isfocused"); } }
        private bool _Isfocused;
        /// <summary>
        /// Only NAME, ADDRESS and PHONE are checked, each for null or empty; any other column name
        /// returns an empty string.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;

                switch (columnName)
                {
                    case "NAME":
                        if (string.IsNullOrEmpty(NAME))
                            result = "Name is required!";
                        break;
                    case "ADDRESS":
                        if (string.IsNullOrEmpty(ADDRESS))
                            result = "Address is required";
                        break;
                    case "PHONE":
                        if (string.IsNullOrEmpty(PHONE))
                            result = "Phone number is required";
                        break;

                }

                return result;
            }
        }
        private bool _IsMatch;
        [IgnoreProperty(true)]
        public bool IsMatch
        {
            get { return _IsMatch; }
            set { _IsMatch = value; OnPropertyChanged("IsMatch"); }
        }


        private ITreeNode _IParent;
        /// <summary>
        /// ParentID is taken from VIRTUAL_PARENT, not from the Parent link.
        /// </summary>
        [IgnoreProperty(true)]
        public string ParentID { get { return VIRTUAL_PARENT; } }

        /// <summary>
        /// An empty or null criteria matches every node; otherwise the match is a case-insensitive
        /// substring test, for example NAME "Main Store" matches criteria "store".
        /// </summary>
        public bool IsCriteriaMatched(String criteria)
        {

            return string.IsNullOrEmpty(criteria) || NAME.ToUpper().Contains(criteria.ToUpper());

        }
        /// <summary>
        /// A node is marked false before its children are visited and set back to true if any
        /// descendant matches; for example, with criteria "sto" a non-matching root is set false,
        /// then its child "Store A" matches and sets the root true again.
        /// </summary>
        public void ApplyCriteria(string criteria, Stack<ITreeNode> ancestors)
        {
            if (IsCriteriaMatched(criteria))
            {
                IsMatch = true;
                foreach (var ancestor in ancestors)
                {
                    ancestor.IsMatch = true;
                    // With empty criteria every node matches, and this line collapses all
                    // ancestors instead of expanding them.
                    ancestor.IsExpanded = !string.IsNullOrEmpty(criteria);
                }
            }
            else
            {
                IsMatch = false;
            }

            // The push comes before and the pop after the children, so each child sees exactly its
            // own ancestor path, and siblings share the same stack.
            ancestors.Push(this);
            foreach (ITreeNode child in this.Children)
            {
                child.ApplyCriteria(criteria, ancestors);
            }

            ancestors.Pop();
        }
        /// <summary>
        /// Unlike ApplyCriteria, a match returns without visiting the children, so the descendants
        /// of a matching node keep their earlier IsMatch values. The walk upward relies on Parent
        /// being set.
        /// </summary>
        public void Search(string criteria)
        {
            if (IsCriteriaMatched(criteria))
            {
                IsMatch = true;
                this.ExpandParent(this);
                return;
            }
            else
            {
                IsMatch = false;
            }
            foreach (var c in Children)
            {
                c.Search(criteria);
            }
        }

        /// <summary>
        /// Marks every ancestor of CurItem as matched and expanded, as ApplyCriteria does. Nothing
        /// happens for a node without a Parent, such as the root.
        /// </summary>
        public void ExpandParent(ITreeNode CurItem)
        {

            if (CurItem.Parent != null)
            {

                // The checks mean a setter, and its change notification, runs only when a value
                // actually moves from false to true.
                if (CurItem.Parent.IsMatch == false)
                {
                    CurItem.Parent.IsMatch = true;


                }
                if (CurItem.Parent.IsExpanded == false)
                    CurItem.Parent.IsExpanded = true;
                // The recursion ends at a node whose Parent is null, so the Parent links must lead
                // to such a node.
                ExpandParent(CurItem.Parent);

            }
        }


    }
    /// <summary>
    /// A flat record of four strings that raises a change notification from each setter and takes
    /// no part in the tree.
    /// </summary>
    public class Location_Location : BaseModel
    {
        #region Private fields

        private string _Location;
        private string _LOC_NAME;
        private string _LOC_ID;
        private string _Type;
        #endregion Private fields

        #region Public propertties

        public string Location { get { return _Location; } set { _Location = value; OnPropertyChanged("Location"); } }
        public string LOC_NAME { get { return _LOC_NAME; } set { _LOC_NAME = value; OnPropertyChanged("LOC_NAME"); } }
        public string LOC_ID { get { return _LOC_ID; } set { _LOC_ID = value; OnPropertyChanged("LOC_ID"); } }
        public string Type { get { return _Type; } set { _Type = value; OnPropertyChanged("Type"); } }

        #endregion Public propertties
    }
}
