/*
 * Declares one member that supplies callers with a SQLiteConnection.
 */
using SQLite;
using SchoolSafety.Models;

namespace SchoolSafety
{
    public interface ISQLite
    {
        SQLiteConnection GetConnection();
    }
}
