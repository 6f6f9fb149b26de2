// Stand-in for one of the obfuscator's start-up hooks, which is not in the source. It does nothing.
namespace LibrarySetup
{
    internal static class SetupHelper
    {
        internal static void pI3oqRhzlbWoA()
        {
        }
    }
}
