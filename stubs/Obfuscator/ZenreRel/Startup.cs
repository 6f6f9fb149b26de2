// Stand-in for one of the obfuscator's start-up hooks, which is not in the source. It does nothing.
namespace Bootstrap2
{
    internal static class Startup
    {
        internal static void kLjw4iIsCLsZtxc4lksN0j()
        {
        }
    }
}
