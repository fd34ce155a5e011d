/*
 * Declares an empty class with no members in the data access namespace.
 */
namespace BelneRa.DataAccessLayer
{
    public class Class1
    {
    }
}
