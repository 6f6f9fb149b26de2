/*
 * Encrypts and decrypts single 16-byte blocks with the AES-128 round structure. ExpandKey turns a
 * 16-byte key into 176 bytes of round keys. EncryptBlock then runs an initial AddRoundKey, nine
 * full rounds and a final round without MixColumns, and DecryptBlock runs the inverse steps in
 * reverse order. Every round step changes one shared 16-byte state array in place and reads static
 * lookup tables held in fields. The steps are reached through thin internal Invoke wrappers, which
 * sit beside framework-call wrappers and helpers for hex text and 16-byte padding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace ZenreRel
{
    public partial class INBAES
    {
        /// <summary>
        /// Permutation of the 16 state positions: ShiftRows sets state[i] to the old byte at
        /// ShiftRowsMap[i], so every entry must be an index from 0 to 15.
        /// </summary>
        private static byte[] ShiftRowsMap;
        /// <summary>
        /// Used by InvShiftRows in the same way; it must undo ShiftRowsMap, or DecryptBlock will
        /// not give back what EncryptBlock took in.
        /// </summary>
        private static byte[] InvShiftRowsMap;
        /// <summary>
        /// Indexed by the round number 1 through 10 in ExpandKeyWord, so it needs at least 11
        /// entries; index 0 is never read by ExpandKey.
        /// </summary>
        private static byte[] RoundConstants;
        /// <summary>
        /// 256-entry substitution table indexed by byte value, used both on the cipher state and on
        /// key words during expansion.
        /// </summary>
        private static byte[] SBox;
        /// <summary>
        /// Must be the inverse of SBox so that InvSubBytes undoes SubBytes byte for byte.
        /// </summary>
        private static byte[] InvSBox;
        /// <summary>
        /// This table and MulBy3 are indexed by byte value and used by MixColumn in place of
        /// multiplying by 2 and 3 in GF(2^8).
        /// </summary>
        private static byte[] MulBy2;
        private static byte[] MulBy3;
        /// <summary>
        /// This table, MulBy9, MulBy13 and MulBy14 serve InvMixColumn the same way, for the inverse
        /// column matrix.
        /// </summary>
        private static byte[] MulBy9;
        private static byte[] MulBy11;
        private static byte[] MulBy13;
        private static byte[] MulBy14;
        /// <summary>
        /// Swaps each byte for SBox[byte] in place. It loops over the whole array length, so it
        /// works for the 16-byte state and also for the 4-byte word in ExpandKeyWord.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void SubBytes(object state)
        {
            int index = default;
            for (index = 0; index < ((System.Array)state).Length; index++)
            {
                ((byte[])state)[index] = SBox[(int)((byte[])state)[index]];
            }
        }
        /// <summary>
        /// Inverse lookup through InvSBox. Because it acts on each byte alone, it gives the same
        /// result before or after InvShiftRows.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void InvSubBytes(object state)
        {
            int index = default;
            for (index = 0; index < ((System.Array)state).Length; index++)
            {
                ((byte[])state)[index] = InvSBox[(int)((byte[])state)[index]];
            }
        }
        /// <summary>
        /// Core of the key schedule for one 4-byte word: rotate left by one byte ([a,b,c,d] becomes
        /// [b,c,d,a]), substitute each byte through SBox, then XOR the first byte with
        /// RoundConstants[round]. The word must have at least 4 bytes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ExpandKeyWord(object word, int round)
        {
            // The first byte is saved before the shifts overwrite it, so it can be moved to the
            // end.
            byte first;
            first = ((byte[])word)[0];
            ((byte[])word)[0] = ((byte[])word)[1];
            ((byte[])word)[1] = ((byte[])word)[2];
            ((byte[])word)[2] = ((byte[])word)[3];
            ((byte[])word)[3] = first;
            InvokeSubBytes(word);
            ((byte[])word)[0] ^= RoundConstants[round];
        }
        /// <summary>
        /// XORs each byte of word with the list byte at the same position counted from offset. The
        /// list must hold word.Length bytes from offset onward, or the indexer throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void XorWord(object word, List<byte> keys, int offset)
        {
            for (int index = 0; index < ((System.Array)word).Length; index++)
            {
                ((byte[])word)[index] ^= keys[offset + index];
            }
        }
        /// <summary>
        /// Starts the list with the key bytes and appends 16 bytes on each pass until it holds at
        /// least 176, which is 11 round keys of 16 bytes. With a 16-byte key the loop runs ten
        /// times (16, 32, … 176) and the result is exactly 176 bytes. A key shorter than 4 bytes
        /// makes the first CopyListTo throw.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static byte[] ExpandKey(object key)
        {
            List<byte> keys = default;
            int round = default;
            byte[] word = default;
            keys = new List<byte>();
            keys.AddRange((byte[])key);
            // Starts at 1 so the first expanded word uses RoundConstants[1]; it reaches 10 on the
            // last pass for a 16-byte key.
            round = 1;
            word = new byte[4];
            while (GetListCount(keys) < 176)
            {
                // Takes the most recently appended 4-byte word as the base for the next word.
                CopyListTo(keys, GetListCount(keys) - 4, word, 0, 4);
                InvokeExpandKeyWord(word, round);
                round++;
                // Count minus 16 is taken before the new word is appended, so it points at the
                // word four positions back. For example, when the count is 16 the word is XORed
                // with bytes 0 to 3.
                XorWord(word, keys, GetListCount(keys) - 16);
                keys.AddRange(word);
                // The three other words of this round key are just the previous word XORed with
                // the word four back, with no rotation or substitution.
                for (int column = 0; column < 3; column++)
                {
                    // The count is read again after each AddRange, so this always copies the word
                    // appended just before.
                    CopyListTo(keys, GetListCount(keys) - 4, word, 0, 4);
                    XorWord(word, keys, GetListCount(keys) - 16);
                    keys.AddRange(word);
                }
            }
            return (byte[])ListToArray(keys);
        }
        /// <summary>
        /// XORs all 16 state bytes with round key number round, which starts at byte round*16.
        /// Rounds 0 to 10 use offsets 0 to 160, which all fit in the 176-byte schedule.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void AddRoundKey(object state, object roundKeys, int round)
        {
            int index = default;
            for (index = 0; index < 16; index++)
            {
                ((byte[])state)[index] ^= ((byte[])roundKeys)[index + round * 16];
            }
        }
        /// <summary>
        /// Works from a copy because the permutation reads positions that earlier writes in the
        /// loop have already changed; reading from the live state would repeat some bytes and lose
        /// others.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ShiftRows(object state)
        {
            byte[] copy = default;
            int index = default;
            copy = new byte[16];
            CopyBytes(state, copy, 16);
            index = 0;
            while (index < 16)
            {
                ((byte[])state)[index] = copy[(int)ShiftRowsMap[index]];
                index++;
            }
        }
        /// <summary>
        /// Also reads from a copy for the same reason, but through InvShiftRowsMap.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void InvShiftRows(object state)
        {
            byte[] copy = default;
            int index = default;
            copy = new byte[16];
            CopyBytes(state, copy, 16);
            for (index = 0; index < 16; index++)
            {
                ((byte[])state)[index] = copy[(int)InvShiftRowsMap[index]];
            }
        }
        /// <summary>
        /// Mixes the 4-byte column that starts at offset. All four bytes are read into locals
        /// before any write, because each output byte depends on all four inputs. Each output row
        /// is the matrix row [2 3 1 1] rotated one place; for example, output 0 is 2·b0 ⊕ 3·b1 ⊕ b2
        /// ⊕ b3.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void MixColumn(object state, int offset)
        {
            byte b0 = default, b1 = default, b2 = default, b3 = default;
            b0 = ((byte[])state)[offset];
            b1 = ((byte[])state)[offset + 1];
            b2 = ((byte[])state)[offset + 2];
            b3 = ((byte[])state)[offset + 3];
            ((byte[])state)[offset] = (byte)(MulBy2[(int)b0] ^ MulBy3[(int)b1] ^ b2 ^ b3);
            ((byte[])state)[offset + 1] = (byte)(MulBy2[(int)b1] ^ MulBy3[(int)b2] ^ b3 ^ b0);
            ((byte[])state)[offset + 2] = (byte)(MulBy2[(int)b2] ^ MulBy3[(int)b3] ^ b0 ^ b1);
            ((byte[])state)[offset + 3] = (byte)(MulBy2[(int)b3] ^ MulBy3[(int)b0] ^ b1 ^ b2);

        }
        /// <summary>
        /// Applies the inverse matrix, whose rows are [14 11 13 9] rotated. Output 0 is 14·b0 ⊕
        /// 11·b1 ⊕ 13·b2 ⊕ 9·b3, with the four inputs again taken into locals first.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void InvMixColumn(object state, int offset)
        {
            byte b0 = default, b1 = default, b2 = default, b3 = default;
            b0 = ((byte[])state)[offset];
            b1 = ((byte[])state)[offset + 1];
            b2 = ((byte[])state)[offset + 2];
            b3 = ((byte[])state)[offset + 3];
            ((byte[])state)[offset] = (byte)(MulBy14[(int)b0] ^ MulBy9[(int)b3] ^ MulBy13[(int)b2] ^ MulBy11[(int)b1]);
            ((byte[])state)[offset + 1] = (byte)(MulBy14[(int)b1] ^ MulBy9[(int)b0] ^ MulBy13[(int)b3] ^ MulBy11[(int)b2]);
            ((byte[])state)[offset + 2] = (byte)(MulBy14[(int)b2] ^ MulBy9[(int)b1] ^ MulBy13[(int)b0] ^ MulBy11[(int)b3]);
            ((byte[])state)[offset + 3] = (byte)(MulBy14[(int)b3] ^ MulBy9[(int)b2] ^ MulBy13[(int)b1] ^ MulBy11[(int)b0]);
        }
        /// <summary>
        /// The state is stored column by column, so bytes 0–3, 4–7, 8–11 and 12–15 each form one
        /// column.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void MixColumns(object state)
        {
            InvokeMixColumn(state, 0);
            InvokeMixColumn(state, 4);
            InvokeMixColumn(state, 8);
            InvokeMixColumn(state, 12);
        }
        /// <summary>
        /// Uses the same four column offsets as MixColumns.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void InvMixColumns(object state)
        {
            InvokeInvMixColumn(state, 0);
            InvokeInvMixColumn(state, 4);
            InvokeInvMixColumn(state, 8);
            InvokeInvMixColumn(state, 12);
        }
        /// <summary>
        /// Encrypts a string as exactly one block. The text is encoded with Encoding.Default,
        /// written out as hex, parsed back into bytes, and copied into a zeroed 16-byte block. The
        /// key is expanded again on every call. The state is returned without padding or chaining.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static byte[] EncryptBlock(object text, object key)
        {
            byte[] input = default, parsed = default, block = default, roundKeys = default, state = default;
            int round = default;
            input = (byte[])EncodeStringToBytes(GetDefaultEncoding(), text);
            parsed = (byte[])InvokeParseHex(InvokeByteToHex(input));
            // A new array starts as all zeros, so input shorter than 16 bytes leaves zero bytes at
            // the end of the block.
            block = new byte[16];
            // Array.ConstrainedCopy throws if the parsed bytes run past the 16-byte block, so
            // longer text ends the call with an exception and no partial copy.
            ConstrainedCopyBytes(parsed, 0, block, 0, parsed.Length);
            roundKeys = (byte[])InvokeExpandKey(key);
            state = new byte[16];
            CopyBytes(block, state, 16);
            // Round key 0 is applied before the first round.
            InvokeAddRoundKey(state, roundKeys, 0);
            // This loop runs rounds 1 through 9 in the order SubBytes, ShiftRows, MixColumns,
            // AddRoundKey; round + 1 selects keys 1 to 9.
            for (round = 0; round < 9; round++)
            {
                InvokeSubBytes(state);
                InvokeShiftRows(state);
                InvokeMixColumns(state);
                InvokeAddRoundKey(state, roundKeys, round + 1);
            }
            // The final round leaves out MixColumns and uses round key 10, which is what lets
            // DecryptBlock start straight away with InvShiftRows.
            InvokeSubBytes(state);
            InvokeShiftRows(state);
            InvokeAddRoundKey(state, roundKeys, 10);
            return state;
        }
        /// <summary>
        /// Reverses EncryptBlock on the first 16 bytes of data; Array.Copy throws if data holds
        /// fewer. It undoes the final round with key 10, runs nine inverse rounds, and ends with
        /// key 0. The 16 raw bytes are returned with no unpadding or decoding to text.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static byte[] DecryptBlock(object data, object key)
        {
            byte[] roundKeys = default, state = default;
            int round = default;
            roundKeys = (byte[])InvokeExpandKey(key);
            state = new byte[16];
            CopyBytes(data, state, 16);
            InvokeAddRoundKey(state, roundKeys, 10);
            InvokeInvShiftRows(state);
            InvokeInvSubBytes(state);
            for (round = 0; round < 9; round++)
            {
                // 9 - round gives keys 9, 8, … 1. The key is removed before InvMixColumns because
                // encryption mixed the columns before it added that key.
                InvokeAddRoundKey(state, roundKeys, 9 - round);
                InvokeInvMixColumns(state);
                InvokeInvShiftRows(state);
                InvokeInvSubBytes(state);
            }
            InvokeAddRoundKey(state, roundKeys, 0);
            return state;
        }
        /// <summary>
        /// Turns each pair of characters into one byte with Convert.ToInt32 in base 16. The length
        /// is divided by 2 with truncation, so a trailing odd character is ignored; for example,
        /// "ABC" gives the single byte 0xAB. Characters that are not hex digits cause a
        /// FormatException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static byte[] HexToBytes(object hex)
        {
            byte[] result;
            int index;

            result = new byte[GetStringLength(hex) / 2];
            for (index = 0; index < GetStringLength(hex) / 2; index++)
            {
                result[index] = (byte)ParseIntBase(SubstringOf(hex, index * 2, 2), 16);
            }
            return result;
        }
        /// <summary>
        /// Builds one line from every byte formatted with a resource format string, puts a resource
        /// separator between entries, and writes the label and the text through a resource format
        /// string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void PrintHexBytes(object label, object data)
        {
            string text = default;
            byte value = default;
            byte[] bytes = default;
            int index = default;
            text = "";
            bytes = (byte[])data;
            for (index = 0; index < bytes.Length; index++)
            {
                value = bytes[index];
                // The separator is added only once the text is non-empty, so none comes before the
                // first byte.
                if (GetStringLength(text) > 0)
                {
                    text = (string)ConcatStrings(text, Resources.Messages.q4D3k14rKE(0));
                }
                text = (string)ConcatStrings(text, value.ToString(Resources.Messages.q4D3k14rKE(6)));
            }
            WriteLineFormat(Resources.Messages.q4D3k14rKE(14), label, text);
        }
        /// <summary>
        /// Removes every occurrence of one resource string, appends that same string if the length
        /// is then odd, and parses character pairs as hex bytes with Convert.ToByte, which throws
        /// on characters that are not hex digits.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static byte[] ParseHex(object hex)
        {
            byte[] result;
            int index;

            hex = ReplaceText(hex, Resources.Messages.q4D3k14rKE(38), "");
            if (GetStringLength(hex) % 2 != 0)
            {
                hex = ConcatStrings(hex, Resources.Messages.q4D3k14rKE(38));
            }
            // The length is divided by 2 with truncation, so any character left over after the
            // last full pair is not parsed.
            result = new byte[GetStringLength(hex) / 2];
            for (index = 0; index < result.Length; index++)
            {
                result[index] = ParseByteBase(SubstringOf(hex, index * 2, 2), 16);
            }
            return result;
        }

        #region byte convert to hex

        /// <summary>
        /// Joins every byte, formatted with a resource format string, with no separator. A null
        /// array and an empty array both give an empty string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string byteToHexStr(byte[] bytes)
        {
            string returnStr = default;
            returnStr = "";
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    returnStr = returnStr + bytes[i].ToString(Resources.Messages.q4D3k14rKE(6));
                }
            }
            return returnStr;
        }

        #endregion

        /// <summary>
        /// Pads the input to a multiple of 16 and fills each added byte with the number of bytes
        /// added. For example, 20 bytes give padLength 12, and the result is 32 bytes whose last 12
        /// each equal 12. Input whose length is already a multiple of 16, including an empty array,
        /// is returned as the same array.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static byte[] PadBlock(object data)
        {
            int padLength = default;
            byte[] result = default;
            int index = default;
            padLength = 16 - ((System.Array)data).Length % 16;
            if (padLength == 16)
            {
                return (byte[])data;
            }
            result = new byte[((System.Array)data).Length + padLength];
            CopyArray(data, 0, result, 0, ((System.Array)data).Length);
            index = ((System.Array)data).Length;
            while (index < result.Length)
            {
                result[index] = (byte)padLength;
                index++;
            }
            return result;
        }

        /// <summary>
        /// Reads only the last byte as the pad count and drops that many bytes from the end. For
        /// example, a 32-byte array ending in 12 gives its first 20 bytes. If the count is larger
        /// than the array, the input is returned unchanged. An empty array throws, because index -1
        /// is read.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static byte[] UnpadBlock(object data)
        {
            int padLength = default;
            byte[] result = default;
            padLength = ((byte[])data)[((System.Array)data).Length - 1];
            if (padLength <= ((System.Array)data).Length)
            {
                result = new byte[((System.Array)data).Length - padLength];
                CopyArray(data, 0, result, 0, ((System.Array)data).Length - padLength);
                return result;
            }
            return (byte[])data;
        }
        /// <summary>
        /// The cipher members are all static and the class has no instance fields, so construction
        /// only makes these two calls, InitializeLibrary first.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public INBAES()
        {
            InitializeLibrary();
            M14oIPbJxhHVKuwwiS(this);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InvokeSubBytes(object state)
        {
            SubBytes(state);
            return;
        }
        /// <summary>
        /// The cast means the argument must be a List&lt;byte&gt;; any other type throws
        /// InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetListCount(object list)
        {
            return ((List<byte>)list).Count;
        }
        /// <summary>
        /// List.CopyTo throws if index + count goes past the list or if the array has no room at
        /// arrayIndex.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CopyListTo(object list, int index, object array, int arrayIndex, int count)
        {
            ((List<byte>)list).CopyTo(index, (byte[])array, arrayIndex, count);
            return;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InvokeExpandKeyWord(object word, int round)
        {
            ExpandKeyWord(word, round);
            return;
        }
        /// <summary>
        /// Returns a new array, so later changes to the list do not reach the returned key
        /// schedule.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ListToArray(object list)
        {
            return ((List<byte>)list).ToArray();
        }
        /// <summary>
        /// Copies the first length elements of both arrays from index 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CopyBytes(object source, object destination, int length)
        {
            Array.Copy((Array)source, (Array)destination, length);
            return;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InvokeMixColumn(object state, int offset)
        {
            MixColumn(state, offset);
            return;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InvokeInvMixColumn(object state, int offset)
        {
            InvMixColumn(state, offset);
            return;
        }
        /// <summary>
        /// Encoding.Default depends on the runtime: UTF-8 on .NET Core and later, the system ANSI
        /// code page on .NET Framework. The same string can therefore give different bytes and a
        /// different ciphertext.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetDefaultEncoding()
        {
            return Encoding.Default;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object EncodeStringToBytes(object encoding, object text)
        {
            return ((Encoding)encoding).GetBytes((string)text);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object InvokeByteToHex(object bytes)
        {
            return byteToHexStr((byte[])bytes);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object InvokeParseHex(object hex)
        {
            return ParseHex(hex);
        }
        /// <summary>
        /// Array.ConstrainedCopy either copies the whole range or changes nothing, and throws when
        /// the range does not fit either array.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ConstrainedCopyBytes(object source, int sourceIndex, object destination, int destinationIndex, int length)
        {
            Array.ConstrainedCopy((Array)source, sourceIndex, (Array)destination, destinationIndex, length);
            return;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object InvokeExpandKey(object key)
        {
            return ExpandKey(key);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InvokeAddRoundKey(object state, object roundKeys, int round)
        {
            AddRoundKey(state, roundKeys, round);
            return;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InvokeShiftRows(object state)
        {
            ShiftRows(state);
            return;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InvokeMixColumns(object state)
        {
            MixColumns(state);
            return;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InvokeInvShiftRows(object state)
        {
            InvShiftRows(state);
            return;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InvokeInvSubBytes(object state)
        {
            InvSubBytes(state);
            return;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InvokeInvMixColumns(object state)
        {
            InvMixColumns(state);
            return;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetStringLength(object text)
        {
            return ((string)text).Length;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object SubstringOf(object text, int startIndex, int length)
        {
            return ((string)text).Substring(startIndex, length);
        }
        /// <summary>
        /// Convert.ToInt32 with base 16 accepts hex digits in upper or lower case and throws
        /// FormatException otherwise.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int ParseIntBase(object text, int fromBase)
        {
            return Convert.ToInt32((string)text, fromBase);
        }
        /// <summary>
        /// string.Concat treats a null argument as an empty string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object first, object second)
        {
            return string.Concat((string)first, (string)second);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void WriteLineFormat(object format, object arg0, object arg1)
        {
            Console.WriteLine((string)format, arg0, arg1);
            return;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ReplaceText(object text, object oldValue, object newValue)
        {
            return ((string)text).Replace((string)oldValue, (string)newValue);
        }
        /// <summary>
        /// Convert.ToByte with base 16 throws OverflowException for values above 0xFF, which two
        /// hex digits cannot reach.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static byte ParseByteBase(object text, int fromBase)
        {
            return Convert.ToByte((string)text, fromBase);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CopyArray(object source, int sourceIndex, object destination, int destinationIndex, int length)
        {
            Array.Copy((Array)source, sourceIndex, (Array)destination, destinationIndex, length);
            return;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void WriteLine(object text)
        {
            Console.WriteLine((string)text);
            return;
        }
        /// <summary>
        /// RuntimeHelpers.InitializeArray fills the array from the static data that belongs to the
        /// given field handle; the array's element type and length must match that data.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InitializeArrayFromHandle(object array, RuntimeFieldHandle fieldHandle)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.InitializeArray((Array)array, fieldHandle);
            return;
        }
        /// <summary>
        /// Forwards to EncryptBlock, so it handles one block of at most 16 encoded bytes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object EncryptBytes(object text, object key)
        {
            return EncryptBlock(text, key);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object EncodeToBase64(object bytes)
        {
            return PELVONORBase64.EncodeBase64WithBytes((byte[])bytes);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object DecodeFromBase64(object text)
        {
            return PELVONORBase64.DecodeBase64ToBytes((string)text);
        }
        /// <summary>
        /// Forwards to DecryptBlock, which reads only the first 16 bytes of data.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object DecryptBytes(object data, object key)
        {
            return DecryptBlock(data, key);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InvokePrintHexBytes(object label, object data)
        {
            PrintHexBytes(label, data);
            return;
        }
        /// <summary>
        /// Compares with ordinal value equality; two nulls are equal, and null never equals a
        /// string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool StringEquals(object first, object second)
        {
            return (string)first == (string)second;
        }
        /// <summary>
        /// Must be given the same encoding that produced the bytes; decrypted blocks may also end
        /// in zero bytes that came from filling the block.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object DecodeBytesToString(object encoding, object bytes)
        {
            return ((Encoding)encoding).GetString((byte[])bytes);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InitializeLibrary()
        {
            LibrarySetup.SetupHelper.pI3oqRhzlbWoA();
            return;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InitializeRuntime()
        {
            Bootstrap2.Startup.kLjw4iIsCLsZtxc4lksN0j();
            return;
        }
    }
}
