// Stand-in for the program's hidden string table. The real table is not part of this code and is
// not decoded here: every id gives a marker that only names the id, never the string behind it.
namespace App2
{
    public static class StringTable
    {
        public static string Get(int id)
        {
            return "StringTable#" + id;
        }

        public static string c797cc79fedab81b8c7d1611a05799023(int id)
        {
            return "StringTable#" + id;
        }
    }
}
