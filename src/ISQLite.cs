using SQLite;

namespace TalsaVex
{
    public interface ISQLite
    {
        SQLiteConnection GetConnection();
    }
}
