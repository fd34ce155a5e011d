/*
 * Describes one table column by name, type, length, precision, scale and nullability, and turns
 * the nullability flag into a SQL NULL or NOT NULL fragment.
 */
namespace BelneRa.Models
{
    public class TableAttributes
    {
        public string COLUMN_NAME { get; set; }
        public string DATA_TYPE { get; set; }
        public int CHARACTER_MAXIMUM_LENGTH { get; set; }
        public int NUMERIC_PRECISION { get; set; }
        public int NUMERIC_SCALE { get; set; }

        public string IS_NULLABLE { get; set; }
        public string GetNull
        {
            get
            {
                // Exact, case-sensitive match: "YES" gives " NULL ", while "yes", null or "NO" all
                // give " NOT NULL".
                if (this.IS_NULLABLE == "YES")
                    return " NULL ";
                else
                    return " NOT NULL";
            }
        }
    }
}
