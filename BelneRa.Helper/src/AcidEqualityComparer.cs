/*
 * Matches Account objects by their ACID value instead of by reference; hashing and equality both
 * use ACID, so the two agree.
 */
using System.Collections.Generic;
using BelneRa.Models;


namespace BelneRa.Helper
{
    public class AcidEqualityComparer : IEqualityComparer<Account>
    {


     
        public int GetHashCode(Account co)
        {
            // A null account hashes to 0.
            if (co == null)
                return 0;
            return co.ACID.GetHashCode();
        }

        public bool Equals(Account x1, Account x2)
        {
            if (ReferenceEquals(x1, x2))
                return true;
            if (ReferenceEquals(x1, null) || ReferenceEquals(x2, null))
                return false;
            return (x1.ACID == x2.ACID);
        }
    }

}
