using System.Collections.Generic;
using System.Dynamic;

namespace BelneRa.DataAccessLayer
{
    /// <summary>
    /// A dynamic object whose members are the entries of a dictionary, so a print row built from
    /// column names reads (and serialises) like an object with those properties.
    /// </summary>
    public class MyDynObject : DynamicObject
    {
        private readonly Dictionary<string, object> _values;

        public MyDynObject(Dictionary<string, object> values)
        {
            _values = values;
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return _values.Keys;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            return _values.TryGetValue(binder.Name, out result);
        }
    }
}
