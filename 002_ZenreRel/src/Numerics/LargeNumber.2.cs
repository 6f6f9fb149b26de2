namespace Numerics {
    partial class LargeNumber {
        // The obfuscator's per-instance hook that the constructors call; the part that held it is not
        // in the source, and nothing here needs it to do anything.
        static void Wkrn6PGvs0lnaCdPclN(LargeNumber instance) {
        }
    }
}
