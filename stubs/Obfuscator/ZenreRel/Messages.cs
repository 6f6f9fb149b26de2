// Stand-in for the obfuscator's string table, which is not in the source. It decodes nothing:
// every id gives a neutral placeholder made from the id, the same for the same id. The text holds
// no brace and is no standard format specifier, so it cannot throw where it lands in a format
// string; where a value is parsed from it (a hex number), the parse fails as the value is hidden.
namespace Resources
{
    internal static class Messages
    {
        internal static string q4D3k14rKE(int id)
        {
            return "[" + id + "]";
        }
    }
}
