/*
 * Declares an internal class whose only member is an empty parameterless constructor.
 */
namespace BelneRa.DataAccessLayer
{
    class DataRead
    {
        public DataRead()
        {

        }
    }
}
