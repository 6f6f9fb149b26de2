/*
 * Fixed-width unsigned big integers stored as 1024 little-endian base-256 bytes, with arithmetic
 * that wraps modulo 256^1024. Values enter from hex strings or UTF-8 text, are combined with +, -,
 * *, % and comparisons, and leave as strings built byte by byte or as decoded text. ModPow chains
 * * and % for modular exponentiation; % itself relies on >=, subtraction and bit shifts, while *
 * builds on byte multiplication, byte shifts and addition. Many steps go through object-typed
 * static wrappers that cast back to the real types. Every instance constructor calls Checkpoint
 * before allocating storage, and the static constructor runs Initialize once before first use.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
namespace Numerics {
    partial class LargeNumber {
        /// <summary>
        /// Index 0 holds the least significant byte; the fixed length means carries past index 1023
        /// are lost.
        /// </summary>
        byte[] digits;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LargeNumber()
        {
            Checkpoint();
            digits = new byte[1024];
            Wkrn6PGvs0lnaCdPclN(this);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LargeNumber(LargeNumber other) {
            Checkpoint();
            digits = new byte[1024];
            Wkrn6PGvs0lnaCdPclN(this);
            // The copy gives this instance its own array, so in-place shifts on it leave the
            // source unchanged.
            CopyArray(other.digits, digits, 1024);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LargeNumber(string hex) {
            Checkpoint();
            digits = new byte[1024];
            Wkrn6PGvs0lnaCdPclN(this);
            // Each pair of hex characters becomes one byte, with the first pair stored highest:
            // "0102" sets digits[1]=0x01 and digits[0]=0x02. An odd trailing character is ignored,
            // more than 2048 characters overruns the array, and Convert.ToInt32 throws
            // FormatException on a non-hex pair.
            int length = GetStringLength(hex) / 2;
            for (int index = 0; index < length; index++)
                digits[length - index - 1] = (byte)ParseIntBase(SubstringOf(hex, index * 2, 2), 16);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LargeNumber operator +(LargeNumber left, LargeNumber right) {
            LargeNumber result = new LargeNumber();
            int carry = 0;
            // Each sum is at most 255+255+1=511, so the carry is 0 or 1; a carry out of the top
            // byte is discarded.
            for (int index = 0; index < 1024; index++) {
                int sum = left.digits[index] + right.digits[index] + carry;
                result.digits[index] = (byte)(sum % 256);
                carry = (byte)(sum / 256);
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LargeNumber operator -(LargeNumber left, LargeNumber right) {
            LargeNumber result = new LargeNumber();
            int borrow = 0;
            for (int index = 0; index < 1024; index++) {
                // Borrowing wraps when left is smaller: 0x0100 - 0x01 gives 255 with borrow at
                // index 0, then 1-0-1=0 at index 1, i.e. 0x00FF.
                int difference = left.digits[index] - right.digits[index] - borrow;
                if (difference >= 0) {
                    borrow = 0;
                } else {
                    difference += 256;
                    borrow = 1;
                }
                result.digits[index] = (byte)difference;
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        LargeNumber MultiplyByByte(int factor) {
            LargeNumber result = new LargeNumber();
            int carry = 0;
            for (int index = 0; index < 1024; index++) {
                // With factor at most 255 the product is at most 255*255+254=65279, so the carry
                // fits in a byte.
                int product = digits[index] * factor + carry;
                result.digits[index] = (byte)(product % 256);
                carry = (byte)(product / 256);
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShiftLeftBytes(int count) {
            // Multiplies by 256^count in place; the top count bytes are dropped, and count must
            // lie in 0..1024 or Array.Copy throws.
            Array.Copy(digits, 0, digits, count, 1024 - count);
            Array.Clear(digits, 0, count);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LargeNumber operator *(LargeNumber left, LargeNumber right) {
            LargeNumber result = new LargeNumber();
            // Schoolbook multiplication: for each nonzero byte of right, left times that byte is
            // shifted up by its position and accumulated. Zero bytes are skipped, and the product
            // is truncated to 1024 bytes.
            for (int index = 0; index < 1024; index++) {
                if (right.digits[index] > 0) {
                    LargeNumber partial = left.MultiplyByByte(right.digits[index]);
                    partial.ShiftLeftBytes(index);
                    result += partial;
                }
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator >=(LargeNumber left, LargeNumber right)
        {
            // Equality is checked first because the borrow test below only detects a strict
            // inequality.
            bool equal = true;
            for (int index = 0; index < 1024; index++) {
                if (left.digits[index] != right.digits[index]) {
                    equal = false;
                    break;
                }
            }
            if (equal)
                return true;
            int borrow = 0;
            // Computes right minus left and keeps only the final borrow, which is set exactly when
            // right is less than left.
            for (int index = 0; index < 1024; index++) {
                int difference = right.digits[index] - left.digits[index] - borrow;
                if (difference >= 0)
                    borrow = 0;
                else
                    borrow = 1;
            }
            return borrow > 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator <=(LargeNumber left, LargeNumber right) {
            // Swapping the operands turns left <= right into right >= left.
            return IsGreaterOrEqual(right, left);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShiftRight() {
            // Halves the value: each byte takes the low bit of the next higher byte as its top
            // bit, and the lowest bit of byte 0 is lost.
            for (int index = 0; index < 1023; index++)
                digits[index] = (byte)((digits[index] >> 1) + ((digits[index + 1] & 1) << 7));
            digits[1023] >>= 1;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LargeNumber operator %(LargeNumber left, LargeNumber right) {
            LargeNumber remainder = new LargeNumber(left);
            // Binary long division keeps only the remainder. Because SignificantByteCount never
            // returns below 1, a zero divisor still reaches the loop, subtracts zero each step and
            // returns a copy of left.
            int leftCount = GetSignificantByteCount(left);
            int rightCount = GetSignificantByteCount(right);
            if (rightCount > leftCount)
                return remainder;
            // The divisor is lifted shift bytes above right and then halved shift*8 times, so it
            // ends equal to right again. For left=0x1234 and right=0x05, shift is 2, the divisor
            // starts at 0x050000, and 16 halvings follow.
            int shift = leftCount - rightCount + 1;
            LargeNumber divisor = new LargeNumber(right);
            divisor.ShiftLeftBytes(shift);
            // Each halving tries subtracting the next lower power-of-two multiple of right, which
            // leaves the remainder below right.
            for (int step = 0; step < shift * 8; step++) {
                divisor.ShiftRight();
                if (remainder >= divisor)
                    remainder -= divisor;
            }
            return remainder;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LargeNumber ModPow(LargeNumber exponent, LargeNumber modulus) {
            LargeNumber result = new LargeNumber(Resources.Messages.q4D3k14rKE(1900));
            LargeNumber power = new LargeNumber(this);
            // The exponent is copied because ShiftRightStatic halves it in place and would
            // otherwise change the caller's value.
            exponent = new LargeNumber(exponent);
            // Right-to-left square and multiply: for exponent 5 (binary 101), result picks up
            // power at bits 0 and 2, giving base^1*base^4. A zero exponent skips the loop and
            // returns the initial value of result.
            while (IsNonZeroValue(exponent)) {
                if ((exponent.digits[0] & 1) == 1) {
                    result = result * power % modulus;
                }
                power = power * power % modulus;
                ShiftRightStatic(exponent);
            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int SignificantByteCount() {
            // Starting at 1 makes zero report one byte, so ToString and ToText still emit a single
            // byte for it.
            int count = 1;
            for (int index = 0; index < 1024; index++)
                if (digits[index] > 0)
                    count = index + 1;
            return count;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsNonZero() {
            foreach (byte value in digits) {
                if (value > 0)
                    return true;
            }
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString() {
            string text = "";
            // Bytes are read from least significant upward, and each formatted byte is prepended,
            // so the text shows the most significant byte first.
            for (int index = 0; index < SignificantByteCount(); index++)
                text = (string)ConcatText(digits[index].ToString(Resources.Messages.q4D3k14rKE(1908)), text);
            return text;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LargeNumber FromText(object text) {
            Encoding encoding = Encoding.UTF8;
            // The UTF-8 bytes are rendered as hex and parsed by the string constructor, so the
            // first byte of the text becomes the most significant byte.
            string hex = BitConverter.ToString(encoding.GetBytes((string)text)).Replace(Resources.Messages.q4D3k14rKE(0), "");
            return new LargeNumber(hex);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ToText()
        {
            int count = SignificantByteCount();
            byte[] bytes = new byte[count];
            // Reversing the bytes undoes the ordering set by FromText. Leading zero bytes beyond
            // the significant count are not emitted.
            for (int index = 0; index < count; index++)
                bytes[count - 1 - index] = digits[index];
            return Encoding.UTF8.GetString(bytes);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static LargeNumber()
        {
            Initialize();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Checkpoint() {
            LibrarySetup.SetupHelper.pI3oqRhzlbWoA();
        }
        /// <summary>
        /// These wrappers take object arguments and cast them back to their real types; an argument
        /// of the wrong type throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CopyArray(object source, object destination, int length) {
            Array.Copy((Array)source, (Array)destination, length);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStringLength(object text) {
            return ((string)text).Length;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SubstringOf(object text, int start, int length) {
            return ((string)text).Substring(start, length);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ParseIntBase(object text, int fromBase) {
            return Convert.ToInt32((string)text, fromBase);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CopyBlock(object source, int sourceIndex, object destination, int destinationIndex, int length) {
            Array.Copy((Array)source, sourceIndex, (Array)destination, destinationIndex, length);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearRange(object array, int index, int length) {
            Array.Clear((Array)array, index, length);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object MultiplyDigit(object number, int factor) {
            return ((LargeNumber)number).MultiplyByByte(factor);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShiftBytes(object number, int count) {
            ((LargeNumber)number).ShiftLeftBytes(count);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Add(object left, object right) {
            return (LargeNumber)left + (LargeNumber)right;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsGreaterOrEqual(object left, object right) {
            return (LargeNumber)left >= (LargeNumber)right;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetSignificantByteCount(object number) {
            return ((LargeNumber)number).SignificantByteCount();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShiftRightStatic(object number) {
            ((LargeNumber)number).ShiftRight();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Subtract(object left, object right) {
            return (LargeNumber)left - (LargeNumber)right;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Multiply(object left, object right) {
            return (LargeNumber)left * (LargeNumber)right;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Modulus(object left, object right) {
            return (LargeNumber)left % (LargeNumber)right;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsNonZeroValue(object number) {
            return ((LargeNumber)number).IsNonZero();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatText(object first, object second) {
            return string.Concat((string)first, (string)second);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUtf8Encoding() {
            return Encoding.UTF8;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object EncodeText(object encoding, object text) {
            return ((Encoding)encoding).GetBytes((string)text);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToHexString(object bytes) {
            return BitConverter.ToString((byte[])bytes);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReplaceText(object text, object oldValue, object newValue) {
            return ((string)text).Replace((string)oldValue, (string)newValue);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object DecodeText(object encoding, object bytes) {
            return ((Encoding)encoding).GetString((byte[])bytes);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Initialize() {
            Bootstrap2.Startup.kLjw4iIsCLsZtxc4lksN0j();
        }
    }
}
