// Stand-in for the obfuscator's string table of BellaTix, which is not in the source.
// It decodes nothing: each id gives a neutral placeholder made from the id ("R" + id, also a
// valid element name), the same for the same id. The calls in the code stay as they are.
namespace ResourceTable
{
    public static class Lookup
    {
        public static string GetString(int id)
        {
            return "R" + id;
        }

        public static string qJTUhRopRO(int id)
        {
            return GetString(id);
        }
    }
}
