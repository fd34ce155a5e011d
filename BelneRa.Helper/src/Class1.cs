/*
 * Declares an empty class with a no-argument constructor and no members or state.
 */
namespace BelneRa.Helper
{
    public class Class1
    {
        public Class1()
        {

        }
    }

}
