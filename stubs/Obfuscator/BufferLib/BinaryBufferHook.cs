// Stand-in for the obfuscator's per-instance hook that BinaryBuffer's constructors call, which is not in
// the source. It does nothing.
namespace BufferLib {
    internal partial class BinaryBuffer {
        static void AttachInstance(BinaryBuffer instance) {
        }
    }
}
