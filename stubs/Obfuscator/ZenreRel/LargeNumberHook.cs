// Stand-in for the obfuscator's per-instance hook that LargeNumber's constructors call, which is not in
// the source. It does nothing.
namespace Numerics {
    partial class LargeNumber {
        static void Wkrn6PGvs0lnaCdPclN(LargeNumber instance) {
        }
    }
}
