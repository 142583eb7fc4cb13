// Stand-in for the outside FastReport report generator: the SQLite data connection type that
// DCS_100 registers with RegisteredObjects.AddConnection. It is only registered, never opened,
// so it has no members.
namespace FastReport.Data
{
    public class SQLiteDataConnection
    {
    }
}
