namespace BufferLib {
    internal partial class BinaryBuffer {
        // The obfuscator's per-instance hook that the constructors call; the part that held it is not
        // in the source, and nothing here needs it to do anything.
        static void AttachInstance(BinaryBuffer instance) {
        }
    }
}
