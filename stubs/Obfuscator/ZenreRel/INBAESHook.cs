// Stand-in for the obfuscator's per-instance hook that INBAES's constructor calls, which is not in the
// source. It does nothing.
namespace ZenreRel
{
    public partial class INBAES
    {
        private static void M14oIPbJxhHVKuwwiS(INBAES instance)
        {
        }
    }
}
