/*
 * Holds the four SQL strings that SQLiteDB.createQueryLiteAll builds from one object.
 */
namespace TalsaVex
{
    public class DataQuerySQLLite
    {
        public string select { get; set; }
        public string insert { get; set; }
        public string update { get; set; }
        public string delete { get; set; }
    }
}
