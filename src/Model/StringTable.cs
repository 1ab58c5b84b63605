// Stand-in for the program's hidden string table: the code hides these strings on purpose, so none
// is decoded here. Each id is returned as its own text, a distinct opaque value, so that the code
// that uses the table can run.
namespace btFy13pd5uf4WC4h18
{
    public class kgbOBx7BanbFa22Hp9
    {
        public static string ol99ukmDA(int id)
        {
            return id.ToString();
        }
    }
}
