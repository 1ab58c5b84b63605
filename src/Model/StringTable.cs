// Stand-in for the program's hidden string table: the code hides these strings on purpose, so none
// is decoded here. Each id is returned as its own text, a distinct opaque value, so that the code
// that uses the table can run.
namespace SimpleRobot.Model
{
    public class StringTable
    {
        public static string GetString(int id)
        {
            return id.ToString();
        }
    }
}
