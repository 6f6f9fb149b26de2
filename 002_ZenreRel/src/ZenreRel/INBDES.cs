/*
 * Implements the DES block cipher on byte arrays, with bit 7 of byte 0 as the first bit, plus a
 * two-key triple form and a console self-test. Key setup runs PermutedChoice1, then a chain of
 * rotations of the two 28-bit halves, then PermutedChoice2, giving sixteen 6-byte subkeys.
 * EncryptRounds and DecryptRounds apply the initial permutation, sixteen in-place Feistel rounds
 * over 4-byte halves and the final permutation, differing only in subkey order. Parameters are
 * typed object and cast back to arrays, and most private steps are reached through internal
 * forwarding methods. The only shared state is the S-box tables, written by the static constructor
 * and afterwards only read by Substitute.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreRel
{
    /// <summary>
    /// All working members are static; the public constructor creates an instance that holds no
    /// state.
    /// </summary>
    public class INBDES
    {
        /// <summary>
        /// Each of the eight tables holds 64 entries between 0 and 15, so Substitute can index it
        /// with any 6-bit group and pack two results into one byte.
        /// </summary>
        private static byte[] SBox1;

        private static byte[] SBox2;

        private static byte[] SBox3;

        private static byte[] SBox4;

        private static byte[] SBox5;

        private static byte[] SBox6;

        private static byte[] SBox7;

        private static byte[] SBox8;

        /// <summary>
        /// The eight S-boxes of FIPS 46-3, each laid out by the 6-bit group itself (row from the outer
        /// bits, column from the inner four), as Substitute indexes them directly.
        /// </summary>
        static INBDES()
        {
            SBox1 = new byte[] { 14, 0, 4, 15, 13, 7, 1, 4, 2, 14, 15, 2, 11, 13, 8, 1, 3, 10, 10, 6, 6, 12, 12, 11, 5, 9, 9, 5, 0, 3, 7, 8, 4, 15, 1, 12, 14, 8, 8, 2, 13, 4, 6, 9, 2, 1, 11, 7, 15, 5, 12, 11, 9, 3, 7, 14, 3, 10, 10, 0, 5, 6, 0, 13 };
            SBox2 = new byte[] { 15, 3, 1, 13, 8, 4, 14, 7, 6, 15, 11, 2, 3, 8, 4, 14, 9, 12, 7, 0, 2, 1, 13, 10, 12, 6, 0, 9, 5, 11, 10, 5, 0, 13, 14, 8, 7, 10, 11, 1, 10, 3, 4, 15, 13, 4, 1, 2, 5, 11, 8, 6, 12, 7, 6, 12, 9, 0, 3, 5, 2, 14, 15, 9 };
            SBox3 = new byte[] { 10, 13, 0, 7, 9, 0, 14, 9, 6, 3, 3, 4, 15, 6, 5, 10, 1, 2, 13, 8, 12, 5, 7, 14, 11, 12, 4, 11, 2, 15, 8, 1, 13, 1, 6, 10, 4, 13, 9, 0, 8, 6, 15, 9, 3, 8, 0, 7, 11, 4, 1, 15, 2, 14, 12, 3, 5, 11, 10, 5, 14, 2, 7, 12 };
            SBox4 = new byte[] { 7, 13, 13, 8, 14, 11, 3, 5, 0, 6, 6, 15, 9, 0, 10, 3, 1, 4, 2, 7, 8, 2, 5, 12, 11, 1, 12, 10, 4, 14, 15, 9, 10, 3, 6, 15, 9, 0, 0, 6, 12, 10, 11, 1, 7, 13, 13, 8, 15, 9, 1, 4, 3, 5, 14, 11, 5, 12, 2, 7, 8, 2, 4, 14 };
            SBox5 = new byte[] { 2, 14, 12, 11, 4, 2, 1, 12, 7, 4, 10, 7, 11, 13, 6, 1, 8, 5, 5, 0, 3, 15, 15, 10, 13, 3, 0, 9, 14, 8, 9, 6, 4, 11, 2, 8, 1, 12, 11, 7, 10, 1, 13, 14, 7, 2, 8, 13, 15, 6, 9, 15, 12, 0, 5, 9, 6, 10, 3, 4, 0, 5, 14, 3 };
            SBox6 = new byte[] { 12, 10, 1, 15, 10, 4, 15, 2, 9, 7, 2, 12, 6, 9, 8, 5, 0, 6, 13, 1, 3, 13, 4, 14, 14, 0, 7, 11, 5, 3, 11, 8, 9, 4, 14, 3, 15, 2, 5, 12, 2, 9, 8, 5, 12, 15, 3, 10, 7, 11, 0, 14, 4, 1, 10, 7, 1, 6, 13, 0, 11, 8, 6, 13 };
            SBox7 = new byte[] { 4, 13, 11, 0, 2, 11, 14, 7, 15, 4, 0, 9, 8, 1, 13, 10, 3, 14, 12, 3, 9, 5, 7, 12, 5, 2, 10, 15, 6, 8, 1, 6, 1, 6, 4, 11, 11, 13, 13, 8, 12, 1, 3, 4, 7, 10, 14, 7, 10, 9, 15, 5, 6, 0, 8, 15, 0, 14, 5, 2, 9, 3, 2, 12 };
            SBox8 = new byte[] { 13, 1, 2, 15, 8, 13, 4, 8, 6, 10, 15, 3, 11, 7, 1, 4, 10, 12, 9, 5, 3, 6, 14, 11, 5, 0, 0, 14, 12, 9, 7, 2, 7, 2, 11, 1, 4, 14, 1, 7, 9, 4, 12, 10, 14, 8, 2, 13, 0, 15, 6, 12, 10, 9, 13, 0, 15, 3, 3, 5, 5, 6, 8, 11 };
        }

        /// <summary>
        /// Gathers 56 of the 64 key bits into 7 bytes: the first 28-bit half fills bytes 0 to 2 and
        /// the high nibble of byte 3, and the second half fills the low nibble of byte 3 and bytes
        /// 4 to 6. Bit 0 of every key byte is never read, so changing it leaves all subkeys
        /// unchanged. Each term takes one bit with shift-and-mask and moves it into place; the bits
        /// never overlap, so the additions act as OR. The key needs at least 8 bytes, or indexing
        /// throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] PermutedChoice1(object key)
        {
            byte[] k = (byte[])key;
            byte[] result = new byte[7];
            // Takes bit 7 from bytes 7 down to 0. With key byte 0 equal to 0x80 and all other
            // bytes zero, only the last term is 1, so result[0] is 0x01.
            result[0] = (byte)(((k[7] >> 7 & 1) << 7) + ((k[6] >> 7 & 1) << 6) + ((k[5] >> 7 & 1) << 5) + ((k[4] >> 7 & 1) << 4) + ((k[3] >> 7 & 1) << 3) + ((k[2] >> 7 & 1) << 2) + ((k[1] >> 7 & 1) << 1) + (k[0] >> 7 & 1));
            result[1] = (byte)(((k[7] >> 6 & 1) << 7) + ((k[6] >> 6 & 1) << 6) + ((k[5] >> 6 & 1) << 5) + ((k[4] >> 6 & 1) << 4) + ((k[3] >> 6 & 1) << 3) + ((k[2] >> 6 & 1) << 2) + ((k[1] >> 6 & 1) << 1) + (k[0] >> 6 & 1));
            result[2] = (byte)(((k[7] >> 5 & 1) << 7) + ((k[6] >> 5 & 1) << 6) + ((k[5] >> 5 & 1) << 5) + ((k[4] >> 5 & 1) << 4) + ((k[3] >> 5 & 1) << 3) + ((k[2] >> 5 & 1) << 2) + ((k[1] >> 5 & 1) << 1) + (k[0] >> 5 & 1));
            // Byte 3 straddles the halves: its high nibble ends the first half with bit 4 of bytes
            // 7 to 4, and its low nibble starts the second half with bit 1 of bytes 7 to 4.
            result[3] = (byte)(((k[7] >> 4 & 1) << 7) + ((k[6] >> 4 & 1) << 6) + ((k[5] >> 4 & 1) << 5) + ((k[4] >> 4 & 1) << 4) + ((k[7] >> 1 & 1) << 3) + ((k[6] >> 1 & 1) << 2) + ((k[5] >> 1 & 1) << 1) + (k[4] >> 1 & 1));
            result[4] = (byte)(((k[3] >> 1 & 1) << 7) + ((k[2] >> 1 & 1) << 6) + ((k[1] >> 1 & 1) << 5) + ((k[0] >> 1 & 1) << 4) + ((k[7] >> 2 & 1) << 3) + ((k[6] >> 2 & 1) << 2) + ((k[5] >> 2 & 1) << 1) + (k[4] >> 2 & 1));
            result[5] = (byte)(((k[3] >> 2 & 1) << 7) + ((k[2] >> 2 & 1) << 6) + ((k[1] >> 2 & 1) << 5) + ((k[0] >> 2 & 1) << 4) + ((k[7] >> 3 & 1) << 3) + ((k[6] >> 3 & 1) << 2) + ((k[5] >> 3 & 1) << 1) + (k[4] >> 3 & 1));
            result[6] = (byte)(((k[3] >> 3 & 1) << 7) + ((k[2] >> 3 & 1) << 6) + ((k[1] >> 3 & 1) << 5) + ((k[0] >> 3 & 1) << 4) + ((k[3] >> 4 & 1) << 3) + ((k[2] >> 4 & 1) << 2) + ((k[1] >> 4 & 1) << 1) + (k[0] >> 4 & 1));
            return result;
        }

        /// <summary>
        /// Picks 48 bits of the rotated 7-byte key into a 6-byte subkey. Output bytes 0 to 2 read
        /// only the first half (bytes 0 to 2 and the high nibble of byte 3), and output bytes 3 to
        /// 5 read only the second half, so each half feeds 24 subkey bits.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] PermutedChoice2(object key)
        {
            byte[] k = (byte[])key;
            byte[] result = new byte[6];
            result[0] = (byte)(((k[1] >> 2 & 1) << 7) + ((k[2] >> 7 & 1) << 6) + ((k[1] >> 5 & 1) << 5) + ((k[2] & 1) << 4) + ((k[0] >> 7 & 1) << 3) + ((k[0] >> 3 & 1) << 2) + ((k[0] >> 5 & 1) << 1) + (k[3] >> 4 & 1));
            result[1] = (byte)(((k[1] >> 1 & 1) << 7) + ((k[0] >> 2 & 1) << 6) + ((k[2] >> 3 & 1) << 5) + ((k[1] >> 6 & 1) << 4) + ((k[2] >> 1 & 1) << 3) + ((k[2] >> 5 & 1) << 2) + ((k[1] >> 4 & 1) << 1) + (k[0] >> 4 & 1));
            result[2] = (byte)(((k[3] >> 6 & 1) << 7) + ((k[0] & 1) << 6) + ((k[1] & 1) << 5) + ((k[0] >> 1 & 1) << 4) + ((k[3] >> 5 & 1) << 3) + ((k[2] >> 4 & 1) << 2) + ((k[1] >> 3 & 1) << 1) + (k[0] >> 6 & 1));
            result[3] = (byte)(((k[5] >> 7 & 1) << 7) + ((k[6] >> 4 & 1) << 6) + ((k[3] >> 1 & 1) << 5) + ((k[4] >> 3 & 1) << 4) + ((k[5] >> 1 & 1) << 3) + ((k[6] >> 1 & 1) << 2) + ((k[3] >> 2 & 1) << 1) + (k[4] & 1));
            result[4] = (byte)(((k[6] >> 5 & 1) << 7) + ((k[5] >> 3 & 1) << 6) + ((k[4] >> 7 & 1) << 5) + ((k[5] & 1) << 4) + ((k[5] >> 4 & 1) << 3) + ((k[6] >> 7 & 1) << 2) + ((k[4] >> 1 & 1) << 1) + (k[6] & 1));
            result[5] = (byte)(((k[4] >> 6 & 1) << 7) + ((k[6] >> 3 & 1) << 6) + ((k[5] >> 2 & 1) << 5) + ((k[5] >> 6 & 1) << 4) + ((k[6] >> 6 & 1) << 3) + ((k[4] >> 4 & 1) << 2) + ((k[3] >> 3 & 1) << 1) + (k[3] & 1));
            return result;
        }

        /// <summary>
        /// Reorders the 64-bit block. Output bytes 0 to 3, which become the left half, collect bits
        /// 6, 4, 2 and 0 of every input byte. Output bytes 4 to 7 collect bits 7, 5, 3 and 1.
        /// Within each output byte the input bytes are read from 7 down to 0. For example, an input
        /// that is all zero except byte 7 equal to 0x40 gives result[0] = 0x80 and zeros elsewhere.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] InitialPermutation(object block)
        {
            byte[] k = (byte[])block;
            byte[] result = new byte[8];
            result[0] = (byte)(((k[7] >> 6 & 1) << 7) + ((k[6] >> 6 & 1) << 6) + ((k[5] >> 6 & 1) << 5) + ((k[4] >> 6 & 1) << 4) + ((k[3] >> 6 & 1) << 3) + ((k[2] >> 6 & 1) << 2) + ((k[1] >> 6 & 1) << 1) + (k[0] >> 6 & 1));
            result[1] = (byte)(((k[7] >> 4 & 1) << 7) + ((k[6] >> 4 & 1) << 6) + ((k[5] >> 4 & 1) << 5) + ((k[4] >> 4 & 1) << 4) + ((k[3] >> 4 & 1) << 3) + ((k[2] >> 4 & 1) << 2) + ((k[1] >> 4 & 1) << 1) + (k[0] >> 4 & 1));
            result[2] = (byte)(((k[7] >> 2 & 1) << 7) + ((k[6] >> 2 & 1) << 6) + ((k[5] >> 2 & 1) << 5) + ((k[4] >> 2 & 1) << 4) + ((k[3] >> 2 & 1) << 3) + ((k[2] >> 2 & 1) << 2) + ((k[1] >> 2 & 1) << 1) + (k[0] >> 2 & 1));
            result[3] = (byte)(((k[7] & 1) << 7) + ((k[6] & 1) << 6) + ((k[5] & 1) << 5) + ((k[4] & 1) << 4) + ((k[3] & 1) << 3) + ((k[2] & 1) << 2) + ((k[1] & 1) << 1) + (k[0] & 1));
            result[4] = (byte)(((k[7] >> 7 & 1) << 7) + ((k[6] >> 7 & 1) << 6) + ((k[5] >> 7 & 1) << 5) + ((k[4] >> 7 & 1) << 4) + ((k[3] >> 7 & 1) << 3) + ((k[2] >> 7 & 1) << 2) + ((k[1] >> 7 & 1) << 1) + (k[0] >> 7 & 1));
            result[5] = (byte)(((k[7] >> 5 & 1) << 7) + ((k[6] >> 5 & 1) << 6) + ((k[5] >> 5 & 1) << 5) + ((k[4] >> 5 & 1) << 4) + ((k[3] >> 5 & 1) << 3) + ((k[2] >> 5 & 1) << 2) + ((k[1] >> 5 & 1) << 1) + (k[0] >> 5 & 1));
            result[6] = (byte)(((k[7] >> 3 & 1) << 7) + ((k[6] >> 3 & 1) << 6) + ((k[5] >> 3 & 1) << 5) + ((k[4] >> 3 & 1) << 4) + ((k[3] >> 3 & 1) << 3) + ((k[2] >> 3 & 1) << 2) + ((k[1] >> 3 & 1) << 1) + (k[0] >> 3 & 1));
            result[7] = (byte)(((k[7] >> 1 & 1) << 7) + ((k[6] >> 1 & 1) << 6) + ((k[5] >> 1 & 1) << 5) + ((k[4] >> 1 & 1) << 4) + ((k[3] >> 1 & 1) << 3) + ((k[2] >> 1 & 1) << 2) + ((k[1] >> 1 & 1) << 1) + (k[0] >> 1 & 1));
            return result;
        }

        /// <summary>
        /// Reverses InitialPermutation. Output byte j takes bit j of input bytes 4, 0, 5, 1, 6, 2,
        /// 7 and 3, placed from bit 7 down to bit 0. Tracing the earlier example back: bit 7 of
        /// byte 0 lands in result[7] bit 6, which is where byte 7 bit 6 started.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] FinalPermutation(object block)
        {
            byte[] k = (byte[])block;
            byte[] result = new byte[8];
            result[0] = (byte)(((k[4] & 1) << 7) + ((k[0] & 1) << 6) + ((k[5] & 1) << 5) + ((k[1] & 1) << 4) + ((k[6] & 1) << 3) + ((k[2] & 1) << 2) + ((k[7] & 1) << 1) + (k[3] & 1));
            result[1] = (byte)(((k[4] >> 1 & 1) << 7) + ((k[0] >> 1 & 1) << 6) + ((k[5] >> 1 & 1) << 5) + ((k[1] >> 1 & 1) << 4) + ((k[6] >> 1 & 1) << 3) + ((k[2] >> 1 & 1) << 2) + ((k[7] >> 1 & 1) << 1) + (k[3] >> 1 & 1));
            result[2] = (byte)(((k[4] >> 2 & 1) << 7) + ((k[0] >> 2 & 1) << 6) + ((k[5] >> 2 & 1) << 5) + ((k[1] >> 2 & 1) << 4) + ((k[6] >> 2 & 1) << 3) + ((k[2] >> 2 & 1) << 2) + ((k[7] >> 2 & 1) << 1) + (k[3] >> 2 & 1));
            result[3] = (byte)(((k[4] >> 3 & 1) << 7) + ((k[0] >> 3 & 1) << 6) + ((k[5] >> 3 & 1) << 5) + ((k[1] >> 3 & 1) << 4) + ((k[6] >> 3 & 1) << 3) + ((k[2] >> 3 & 1) << 2) + ((k[7] >> 3 & 1) << 1) + (k[3] >> 3 & 1));
            result[4] = (byte)(((k[4] >> 4 & 1) << 7) + ((k[0] >> 4 & 1) << 6) + ((k[5] >> 4 & 1) << 5) + ((k[1] >> 4 & 1) << 4) + ((k[6] >> 4 & 1) << 3) + ((k[2] >> 4 & 1) << 2) + ((k[7] >> 4 & 1) << 1) + (k[3] >> 4 & 1));
            result[5] = (byte)(((k[4] >> 5 & 1) << 7) + ((k[0] >> 5 & 1) << 6) + ((k[5] >> 5 & 1) << 5) + ((k[1] >> 5 & 1) << 4) + ((k[6] >> 5 & 1) << 3) + ((k[2] >> 5 & 1) << 2) + ((k[7] >> 5 & 1) << 1) + (k[3] >> 5 & 1));
            result[6] = (byte)(((k[4] >> 6 & 1) << 7) + ((k[0] >> 6 & 1) << 6) + ((k[5] >> 6 & 1) << 5) + ((k[1] >> 6 & 1) << 4) + ((k[6] >> 6 & 1) << 3) + ((k[2] >> 6 & 1) << 2) + ((k[7] >> 6 & 1) << 1) + (k[3] >> 6 & 1));
            result[7] = (byte)(((k[4] >> 7 & 1) << 7) + ((k[0] >> 7 & 1) << 6) + ((k[5] >> 7 & 1) << 5) + ((k[1] >> 7 & 1) << 4) + ((k[6] >> 7 & 1) << 3) + ((k[2] >> 7 & 1) << 2) + ((k[7] >> 7 & 1) << 1) + (k[3] >> 7 & 1));
            return result;
        }

        /// <summary>
        /// Widens a 4-byte half to 6 bytes (32 to 48 bits). The half is read as eight 4-bit runs,
        /// and each run is framed by the last bit of the run before it and the first bit of the run
        /// after it. The edges wrap: the first output bit is the half's last bit, and the final
        /// output bit is its first. A half with only k[3] bit 0 set gives result[0] = 0x80 and
        /// result[5] = 0x02, because that bit is used twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] Expand(object half)
        {
            byte[] k = (byte[])half;
            byte[] result = new byte[6];
            result[0] = (byte)(((k[3] & 1) << 7) + ((k[0] >> 7 & 1) << 6) + ((k[0] >> 6 & 1) << 5) + ((k[0] >> 5 & 1) << 4) + ((k[0] >> 4 & 1) << 3) + ((k[0] >> 3 & 1) << 2) + ((k[0] >> 4 & 1) << 1) + (k[0] >> 3 & 1));
            result[1] = (byte)(((k[0] >> 2 & 1) << 7) + ((k[0] >> 1 & 1) << 6) + ((k[0] & 1) << 5) + ((k[1] >> 7 & 1) << 4) + ((k[0] & 1) << 3) + ((k[1] >> 7 & 1) << 2) + ((k[1] >> 6 & 1) << 1) + (k[1] >> 5 & 1));
            result[2] = (byte)(((k[1] >> 4 & 1) << 7) + ((k[1] >> 3 & 1) << 6) + ((k[1] >> 4 & 1) << 5) + ((k[1] >> 3 & 1) << 4) + ((k[1] >> 2 & 1) << 3) + ((k[1] >> 1 & 1) << 2) + ((k[1] & 1) << 1) + (k[2] >> 7 & 1));
            result[3] = (byte)(((k[1] & 1) << 7) + ((k[2] >> 7 & 1) << 6) + ((k[2] >> 6 & 1) << 5) + ((k[2] >> 5 & 1) << 4) + ((k[2] >> 4 & 1) << 3) + ((k[2] >> 3 & 1) << 2) + ((k[2] >> 4 & 1) << 1) + (k[2] >> 3 & 1));
            result[4] = (byte)(((k[2] >> 2 & 1) << 7) + ((k[2] >> 1 & 1) << 6) + ((k[2] & 1) << 5) + ((k[3] >> 7 & 1) << 4) + ((k[2] & 1) << 3) + ((k[3] >> 7 & 1) << 2) + ((k[3] >> 6 & 1) << 1) + (k[3] >> 5 & 1));
            result[5] = (byte)(((k[3] >> 4 & 1) << 7) + ((k[3] >> 3 & 1) << 6) + ((k[3] >> 4 & 1) << 5) + ((k[3] >> 3 & 1) << 4) + ((k[3] >> 2 & 1) << 3) + ((k[3] >> 1 & 1) << 2) + ((k[3] & 1) << 1) + (k[0] >> 7 & 1));
            return result;
        }

        /// <summary>
        /// Reorders the 32 bits that Substitute produced, giving the 4-byte output of the round
        /// function; each output bit is copied from one input bit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] PermuteP(object half)
        {
            byte[] k = (byte[])half;
            byte[] result = new byte[4];
            result[0] = (byte)(((k[1] & 1) << 7) + ((k[0] >> 1 & 1) << 6) + ((k[2] >> 4 & 1) << 5) + ((k[2] >> 3 & 1) << 4) + ((k[3] >> 3 & 1) << 3) + ((k[1] >> 4 & 1) << 2) + ((k[3] >> 4 & 1) << 1) + (k[2] >> 7 & 1));
            result[1] = (byte)(((k[0] >> 7 & 1) << 7) + ((k[1] >> 1 & 1) << 6) + ((k[2] >> 1 & 1) << 5) + ((k[3] >> 6 & 1) << 4) + ((k[0] >> 3 & 1) << 3) + ((k[2] >> 6 & 1) << 2) + ((k[3] >> 1 & 1) << 1) + (k[1] >> 6 & 1));
            result[2] = (byte)(((k[0] >> 6 & 1) << 7) + ((k[0] & 1) << 6) + ((k[2] & 1) << 5) + ((k[1] >> 2 & 1) << 4) + ((k[3] & 1) << 3) + ((k[3] >> 5 & 1) << 2) + ((k[0] >> 5 & 1) << 1) + (k[1] >> 7 & 1));
            result[3] = (byte)(((k[2] >> 5 & 1) << 7) + ((k[1] >> 3 & 1) << 6) + ((k[3] >> 2 & 1) << 5) + ((k[0] >> 2 & 1) << 4) + ((k[2] >> 2 & 1) << 3) + ((k[1] >> 5 & 1) << 2) + ((k[0] >> 4 & 1) << 1) + (k[3] >> 7 & 1));
            return result;
        }

        /// <summary>
        /// Rotates each 28-bit half of a 7-byte key left by one bit independently, returning a new
        /// array and leaving the input unchanged. In the bytes that lie wholly inside one half, the
        /// byte cast drops the bit shifted out at the top, and the next byte's top bit fills the
        /// bottom.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] RotateLeftOne(object key)
        {
            byte[] k = (byte[])key;
            byte[] result = new byte[7];
            result[0] = (byte)((k[0] << 1) + (k[1] >> 7));
            result[1] = (byte)((k[1] << 1) + (k[2] >> 7));
            result[2] = (byte)((k[2] << 1) + (k[3] >> 7));
            // Byte 3 holds the end of the first half and the start of the second half. The high
            // nibble shifts up, and bit 7 of byte 0 wraps into bit 4, closing the first half's
            // rotation. The low three bits shift up, and bit 7 of byte 4 fills bit 0. The old bit
            // 3 moves out of this byte.
            result[3] = (byte)(((k[3] & 240) << 1) + (k[0] >> 7 << 4) + ((k[3] & 7) << 1) + (k[4] >> 7));
            result[4] = (byte)((k[4] << 1) + (k[5] >> 7));
            result[5] = (byte)((k[5] << 1) + (k[6] >> 7));
            // The second half's first bit, old bit 3 of byte 3, wraps to the bottom of byte 6.
            result[6] = (byte)((k[6] << 1) + (k[3] >> 3 & 1));
            return result;
        }

        /// <summary>
        /// Same layout as RotateLeftOne but moves two bits. The top two bits of each half wrap to
        /// its end: bits 7 and 6 of byte 0 go to bits 5 and 4 of byte 3, and bits 3 and 2 of byte 3
        /// go to the bottom of byte 6.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] RotateLeftTwo(object key)
        {
            byte[] k = (byte[])key;
            byte[] result = new byte[7];
            result[0] = (byte)((k[0] << 2) + (k[1] >> 6));
            result[1] = (byte)((k[1] << 2) + (k[2] >> 6));
            result[2] = (byte)((k[2] << 2) + (k[3] >> 6));
            // (k[3] & 240) << 2 can exceed 255; the byte cast discards the two bits that left the
            // nibble, and the bits from byte 0 take their place at bits 5 and 4.
            result[3] = (byte)(((k[3] & 240) << 2) + (k[0] >> 6 << 4) + ((k[3] & 3) << 2) + (k[4] >> 6));
            result[4] = (byte)((k[4] << 2) + (k[5] >> 6));
            result[5] = (byte)((k[5] << 2) + (k[6] >> 6));
            result[6] = (byte)((k[6] << 2) + (k[3] >> 2 & 3));
            return result;
        }

        /// <summary>
        /// Builds the sixteen 6-byte subkeys from an 8-byte key. Each rotation reads the previous
        /// round's 7-byte state, with shifts of 1, 1, 2, 2, 2, 2, 2, 2, 1, 2, 2, 2, 2, 2, 2, 1.
        /// These add up to 28, so after the last round both halves have turned exactly once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[][] GenerateSubkeys(object key)
        {
            byte[] permuted = (byte[])ApplySevenByteKeyPermutation(key);
            byte[][] subkeys = new byte[16][];
            subkeys[0] = (byte[])ApplyShiftKeyLeftByOne(permuted);
            subkeys[1] = (byte[])ApplyShiftKeyLeftByOne(subkeys[0]);
            subkeys[2] = (byte[])ApplyShiftKeyLeftByTwo(subkeys[1]);
            subkeys[3] = (byte[])ApplyShiftKeyLeftByTwo(subkeys[2]);
            subkeys[4] = (byte[])ApplyShiftKeyLeftByTwo(subkeys[3]);
            subkeys[5] = (byte[])ApplyShiftKeyLeftByTwo(subkeys[4]);
            subkeys[6] = (byte[])ApplyShiftKeyLeftByTwo(subkeys[5]);
            subkeys[7] = (byte[])ApplyShiftKeyLeftByTwo(subkeys[6]);
            subkeys[8] = (byte[])ApplyShiftKeyLeftByOne(subkeys[7]);
            subkeys[9] = (byte[])ApplyShiftKeyLeftByTwo(subkeys[8]);
            subkeys[10] = (byte[])ApplyShiftKeyLeftByTwo(subkeys[9]);
            subkeys[11] = (byte[])ApplyShiftKeyLeftByTwo(subkeys[10]);
            subkeys[12] = (byte[])ApplyShiftKeyLeftByTwo(subkeys[11]);
            subkeys[13] = (byte[])ApplyShiftKeyLeftByTwo(subkeys[12]);
            subkeys[14] = (byte[])ApplyShiftKeyLeftByTwo(subkeys[13]);
            subkeys[15] = (byte[])ApplyShiftKeyLeftByOne(subkeys[14]);
            // Runs only after the whole chain, because each rotation needs the unpermuted 7-byte
            // state from the step before. Each entry is then overwritten with its 48-bit subkey.
            for (int i = 0; i < 16; i++)
            {
                subkeys[i] = (byte[])ApplySixBytePermutation(subkeys[i]);
            }
            return subkeys;
        }

        /// <summary>
        /// Cuts 48 bits into eight values of 0 to 63, reading from the top down, and stores one
        /// value per byte. For example, k[0] = 0xFF and k[1] = 0x00 give result[0] = 63 and
        /// result[1] = (3 &lt;&lt; 4) + 0 = 48. Only the first 6 input bytes are read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] SplitSixBits(object data)
        {
            byte[] k = (byte[])data;
            byte[] result = new byte[8];
            result[0] = (byte)(k[0] >> 2);
            result[1] = (byte)(((k[0] & 3) << 4) + (k[1] >> 4));
            result[2] = (byte)(((k[1] & 15) << 2) + (k[2] >> 6));
            result[3] = (byte)(k[2] & 63);
            result[4] = (byte)(k[3] >> 2);
            result[5] = (byte)(((k[3] & 3) << 4) + (k[4] >> 4));
            result[6] = (byte)(((k[4] & 15) << 2) + (k[5] >> 6));
            result[7] = (byte)(k[5] & 63);
            return result;
        }

        /// <summary>
        /// Replaces each 6-bit group with a 4-bit table value and packs two values per byte, the
        /// odd-numbered table in the high nibble. If SBox1 gave 0x3 and SBox2 gave 0xA, result[0]
        /// would be 0x3A. Every group from SplitSixBits is below 64, so each index is within its
        /// table.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] Substitute(object groups)
        {
            byte[] k = (byte[])groups;
            byte[] result = new byte[4];
            result[0] = (byte)((SBox1[(int)k[0]] << 4) + SBox2[(int)k[1]]);
            result[1] = (byte)((SBox3[(int)k[2]] << 4) + SBox4[(int)k[3]]);
            result[2] = (byte)((SBox5[(int)k[4]] << 4) + SBox6[(int)k[5]]);
            result[3] = (byte)((SBox7[(int)k[6]] << 4) + SBox8[(int)k[7]]);
            return result;
        }

        /// <summary>
        /// The DES round function f(R, K). It expands the 4-byte right half to 6 bytes, XORs that
        /// with the 6-byte subkey, splits the result into eight groups, substitutes them down to 4
        /// bytes and permutes. The output has the same length as a half, so FeistelRound can XOR it
        /// with the left half.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] RoundFunction(object right, object subkey)
        {
            byte[] expanded = (byte[])ApplyExpansion(right);
            byte[] mixed = (byte[])ApplyXor(expanded, subkey);
            byte[] groups = (byte[])ApplySixBitSplit(mixed);
            byte[] substituted = (byte[])ApplySubstitution(groups);
            return (byte[])ApplyFourBytePermutation(substituted);
        }

        /// <summary>
        /// The result length comes from the first array; the second must be at least that long, or
        /// indexing throws. In RoundFunction both arrays hold 6 bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] Xor(object first, object second)
        {
            byte[] result = new byte[((System.Array)first).Length];
            for (int i = 0; i < ((System.Array)first).Length; i++)
            {
                result[i] = (byte)(((byte[])first)[i] ^ ((byte[])second)[i]);
            }
            return result;
        }

        /// <summary>
        /// Writes only bytes 0 to 3 into a caller-supplied array, so the round result updates a
        /// half in place without allocating.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void XorInto(object first, object second, object target)
        {
            ((byte[])target)[0] = (byte)(((byte[])first)[0] ^ ((byte[])second)[0]);
            ((byte[])target)[1] = (byte)(((byte[])first)[1] ^ ((byte[])second)[1]);
            ((byte[])target)[2] = (byte)(((byte[])first)[2] ^ ((byte[])second)[2]);
            ((byte[])target)[3] = (byte)(((byte[])first)[3] ^ ((byte[])second)[3]);
        }

        /// <summary>
        /// Runs one Feistel round in place on the caller's arrays: the new left is the old right,
        /// and the new right is the old left XOR f(old right, subkey). The old left and the old
        /// right are copied first, because both arrays are overwritten before the values they held
        /// are last needed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void FeistelRound(object left, object right, object subkey)
        {
            byte[] oldLeft = new byte[4];
            byte[] oldRight = new byte[4];
            CopyBytes(left, oldLeft, 4);
            CopyBytes(right, oldRight, 4);
            // This copy overwrites left, so the XOR below must use the saved oldLeft and not left.
            CopyBytes(oldRight, left, 4);
            byte[] mixed = (byte[])ApplyRoundFunctionCall(oldRight, subkey);
            ApplyXorInto(oldLeft, mixed, right);
        }

        /// <summary>
        /// Gives each half Length / 2 bytes. An 8-byte block yields two 4-byte halves; with an odd
        /// length the last byte goes to neither half.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SplitHalves(object data, out byte[] left, out byte[] right)
        {
            left = new byte[((System.Array)data).Length / 2];
            right = new byte[((System.Array)data).Length / 2];
            CopyRange(data, 0, left, 0, ((System.Array)data).Length / 2);
            CopyRange(data, ((System.Array)data).Length / 2, right, 0, ((System.Array)data).Length / 2);
        }

        // Joins the halves with the right half first.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] JoinSwapped(object left, object right)
        {
            // The result holds right followed by left, undoing the swap made by the sixteenth
            // round.
            byte[] result = new byte[((System.Array)left).Length + ((System.Array)right).Length];
            CopyBytes(right, result, ((System.Array)right).Length);
            CopyRange(left, 0, result, ((System.Array)right).Length, ((System.Array)left).Length);
            return result;
        }

        /// <summary>
        /// Encrypts one 8-byte block with a subkey table from GenerateSubkeys, using subkeys 0
        /// through 15 in order. The caller's block is not changed, because InitialPermutation
        /// returns a new array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] EncryptRounds(object block, object subkeys)
        {
            byte[] left, right;
            byte[] permuted = (byte[])ApplyEightBytePermutation(block);
            SplitHalves(permuted, out left, out right);
            for (int round = 0; round <= 15; round++)
            {
                // A byte[][] can be cast to object[] through array covariance, so indexing the
                // table needs no cast to byte[][].
                ApplyFeistelRound(left, right, ((object[])subkeys)[round]);
            }
            // After the rounds, left and right hold L16 and R16. Joining them as R16 L16 before
            // the final permutation means the same round code can decrypt.
            byte[] joined = (byte[])ApplyJoinSwapped(left, right);
            return (byte[])ApplyEightByteInversePermutation(joined);
        }

        /// <summary>
        /// Identical to EncryptRounds except that the subkeys run from 15 down to 0, which undoes
        /// the rounds in reverse order with the same key schedule.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] DecryptRounds(object block, object subkeys)
        {
            byte[] left, right;
            byte[] permuted = (byte[])ApplyEightBytePermutation(block);
            SplitHalves(permuted, out left, out right);
            for (int round = 15; round >= 0; round--)
            {
                ApplyFeistelRound(left, right, ((object[])subkeys)[round]);
            }
            byte[] joined = (byte[])ApplyJoinSwapped(left, right);
            return (byte[])ApplyEightByteInversePermutation(joined);
        }

        /// <summary>
        /// Two-key triple encryption: a 16-byte key splits into two 8-byte DES keys. The block is
        /// encrypted with the first key, decrypted with the second and encrypted with the first
        /// again. If both halves are equal, the first two steps cancel, and the result equals
        /// single encryption with that key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] EncryptMessage(object block, object key)
        {
            byte[] firstKey, secondKey;
            SplitHalves(key, out firstKey, out secondKey);
            byte[][] firstSubkeys = (byte[][])ApplySubkeyGeneration(firstKey);
            byte[][] secondSubkeys = (byte[][])ApplySubkeyGeneration(secondKey);
            // Both subkey tables are built before any rounds run, and the first table is reused
            // for the last step.
            byte[] result = (byte[])ApplyEncryptRounds(block, firstSubkeys);
            result = (byte[])ApplyDecryptRounds(result, secondSubkeys);
            result = (byte[])ApplyEncryptRounds(result, firstSubkeys);
            return result;
        }

        /// <summary>
        /// Reverses EncryptMessage by running the inverse steps in reverse order: decrypt with the
        /// first key, encrypt with the second, decrypt with the first. The first key is used for
        /// both outer steps, so the order of those steps stays the same.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] DecryptMessage(object block, object key)
        {
            byte[] firstKey, secondKey;
            SplitHalves(key, out firstKey, out secondKey);
            byte[][] firstSubkeys = (byte[][])ApplySubkeyGeneration(firstKey);
            byte[][] secondSubkeys = (byte[][])ApplySubkeyGeneration(secondKey);
            byte[] result = (byte[])ApplyDecryptRounds(block, firstSubkeys);
            result = (byte[])ApplyEncryptRounds(result, secondSubkeys);
            result = (byte[])ApplyDecryptRounds(result, firstSubkeys);
            return result;
        }

        /// <summary>
        /// Reads two hex characters per byte, so "0aFF" gives { 0x0A, 0xFF }. A trailing odd
        /// character is ignored, and a non-hex pair makes Convert.ToInt32 throw a FormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] HexStringToBytes(object hex)
        {
            byte[] result = new byte[StringLength(hex) / 2];
            for (int i = 0; i < StringLength(hex) / 2; i++)
            {
                result[i] = (byte)ParseHexByte(SubstringOf(hex, i * 2, 2), 16);
            }
            return result;
        }

        /// <summary>
        /// Formats each byte with a format string from Resources.Messages and joins the results
        /// with a separator. It then prints the label and the joined text through a composite
        /// format line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ShowBytes(object label, object data)
        {
            string text = "";
            byte[] bytes = (byte[])data;
            for (int i = 0; i < bytes.Length; i++)
            {
                byte value = bytes[i];
                // The separator goes only between bytes, never before the first one; an empty
                // array prints an empty text.
                if (StringLength(text) > 0)
                {
                    text = (string)ConcatStrings(text, Resources.Messages.q4D3k14rKE(0));
                }
                text = (string)ConcatStrings(text, value.ToString(Resources.Messages.q4D3k14rKE(6)));
            }
            WriteFormattedLine(Resources.Messages.q4D3k14rKE(14), label, text);
        }

        /// <summary>
        /// Runs a single-block round trip, encrypting then decrypting with one key and printing the
        /// key, input, ciphertext and recovered block. It then does the same with the two-key
        /// triple form. All strings, including the hex inputs, come from Resources.Messages.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Test()
        {
            WriteLineText(Resources.Messages.q4D3k14rKE(1916));
            byte[] key = (byte[])ApplyHexStringToBytes(Resources.Messages.q4D3k14rKE(1936));
            byte[] plain = (byte[])ApplyHexStringToBytes(Resources.Messages.q4D3k14rKE(1972));
            // Single-block mode calls the round functions directly with one subkey table, skipping
            // EncryptMessage.
            byte[][] subkeys = (byte[][])ApplySubkeyGeneration(key);
            byte[] encrypted = (byte[])ApplyEncryptRounds(plain, subkeys);
            byte[] decrypted = (byte[])ApplyDecryptRounds(encrypted, subkeys);
            ShowBytesAsHex(Resources.Messages.q4D3k14rKE(128), key);
            ShowBytesAsHex(Resources.Messages.q4D3k14rKE(138), plain);
            ShowBytesAsHex(Resources.Messages.q4D3k14rKE(2008), encrypted);
            ShowBytesAsHex(Resources.Messages.q4D3k14rKE(2082), decrypted);

            // The triple step prints only its ciphertext and decrypted block, not its key or
            // input.
            WriteLineText(Resources.Messages.q4D3k14rKE(2160));
            byte[] tripleKey = (byte[])ApplyHexStringToBytes(Resources.Messages.q4D3k14rKE(2198));
            byte[] message = (byte[])ApplyHexStringToBytes(Resources.Messages.q4D3k14rKE(2266));
            byte[] tripleEncrypted = (byte[])ApplyEncryptMessage(message, tripleKey);
            byte[] tripleDecrypted = (byte[])ApplyDecryptMessage(tripleEncrypted, tripleKey);
            ShowBytesAsHex(Resources.Messages.q4D3k14rKE(2302), tripleEncrypted);
            ShowBytesAsHex(Resources.Messages.q4D3k14rKE(2376), tripleDecrypted);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public INBDES()
        {
        }

        /// <summary>
        /// Each Apply method below forwards its arguments to the private step of the same purpose
        /// and returns that step's result unchanged. NoInlining keeps every forwarding call as a
        /// separate call frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ApplySevenByteKeyPermutation(object key)
        {
            return PermutedChoice1(key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ApplyShiftKeyLeftByOne(object key)
        {
            return RotateLeftOne(key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ApplyShiftKeyLeftByTwo(object key)
        {
            return RotateLeftTwo(key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ApplySixBytePermutation(object key)
        {
            return PermutedChoice2(key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ApplyExpansion(object half)
        {
            return Expand(half);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ApplyXor(object first, object second)
        {
            return Xor(first, second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ApplySixBitSplit(object data)
        {
            return SplitSixBits(data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ApplySubstitution(object groups)
        {
            return Substitute(groups);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ApplyFourBytePermutation(object half)
        {
            return PermuteP(half);
        }

        /// <summary>
        /// Copies the first length elements from index 0; Array.Copy throws if either array is
        /// shorter than length.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CopyBytes(object source, object destination, int length)
        {
            System.Array.Copy((System.Array)source, (System.Array)destination, length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ApplyRoundFunctionCall(object right, object subkey)
        {
            return RoundFunction(right, subkey);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ApplyXorInto(object first, object second, object target)
        {
            XorInto(first, second, target);
        }

        /// <summary>
        /// Used by SplitHalves and JoinSwapped to copy from and to offsets other than 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CopyRange(object source, int sourceIndex, object destination, int destinationIndex, int length)
        {
            System.Array.Copy((System.Array)source, sourceIndex, (System.Array)destination, destinationIndex, length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ApplyEightBytePermutation(object block)
        {
            return InitialPermutation(block);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ApplyFeistelRound(object left, object right, object subkey)
        {
            FeistelRound(left, right, subkey);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ApplyJoinSwapped(object left, object right)
        {
            return JoinSwapped(left, right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ApplyEightByteInversePermutation(object block)
        {
            return FinalPermutation(block);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ApplySubkeyGeneration(object key)
        {
            return GenerateSubkeys(key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ApplyEncryptRounds(object block, object subkeys)
        {
            return EncryptRounds(block, subkeys);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ApplyDecryptRounds(object block, object subkeys)
        {
            return DecryptRounds(block, subkeys);
        }

        /// <summary>
        /// A null or non-string argument makes this cast throw, as in the other string helpers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int StringLength(object text)
        {
            return ((string)text).Length;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SubstringOf(object text, int startIndex, int length)
        {
            return ((string)text).Substring(startIndex, length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ParseHexByte(object text, int fromBase)
        {
            // Converts text in the given base; with base 16 a two-character chunk yields 0 to 255,
            // which fits the byte cast in HexStringToBytes.
            return System.Convert.ToInt32((string)text, fromBase);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object first, object second)
        {
            return (string)first + (string)second;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteFormattedLine(object format, object first, object second)
        {
            // Uses composite formatting, so the format text fills its {0} placeholder with the
            // label and {1} with the joined byte text.
            System.Console.WriteLine((string)format, first, second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteLineText(object text)
        {
            System.Console.WriteLine((string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ApplyHexStringToBytes(object hex)
        {
            return HexStringToBytes(hex);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShowBytesAsHex(object label, object data)
        {
            ShowBytes(label, data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ApplyEncryptMessage(object block, object key)
        {
            return EncryptMessage(block, key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ApplyDecryptMessage(object block, object key)
        {
            return DecryptMessage(block, key);
        }
    }
}
