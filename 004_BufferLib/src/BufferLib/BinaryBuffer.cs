/*
 * Holds a fixed one-megabyte byte array that is filled by appending at the write end (length) and
 * read from a separate cursor (position), with 16-, 32- and 64-bit integers stored in big-endian
 * order. Writers never move position and readers never change length, so bytes just written can be
 * read back from Position zero. Multi-byte readers check that enough written bytes remain, and
 * return zero without advancing when they do not.
 */
using global::System;
using global::System.Runtime.CompilerServices;
#pragma warning disable 1701,1702
namespace BufferLib {
    internal partial class BinaryBuffer{
        /// <summary>
        /// Backing store of 1048576 bytes; a write past its last index throws
        /// IndexOutOfRangeException.
        /// </summary>
        byte[] buffer;
        /// <summary>
        /// Count of bytes written; the next write lands at this index.
        /// </summary>
        int length;
        /// <summary>
        /// Read cursor, independent of length; the setter accepts any value unchecked.
        /// </summary>
        int position;
        /// <summary>
        /// Holds the array most recently returned by ToArray.
        /// </summary>
        byte[] lastCopy;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BinaryBuffer() {
            buffer = new byte[1048576];
            AttachInstance(this);
            Clear();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BinaryBuffer(byte[] data) {
            buffer = new byte[1048576];
            AttachInstance(this);
            Clear();
            // Appended after Clear, so Length equals data.Length and Position stays 0, ready to
            // read the data back.
            WriteBytes(data);
        }
        public int Length {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return length; }
        }
        public int Position {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return position; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { position = value; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ToArray() {
            // Copies only the first length bytes, so the result's size matches Length, not the
            // capacity.
            lastCopy = new byte[length];
            CopyRange(buffer, 0, lastCopy, 0, length);
            return lastCopy;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear() {
            InitializeArray(buffer);
            // A fresh array replaces the old one, so an array obtained earlier from GetBuffer no
            // longer reflects this buffer.
            buffer = new byte[1048576];
            length = 0;
            position = 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteByte(byte value) {
            buffer[length++] = value;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteBytes(byte[] data) {
            CopyAll(data, buffer, length);
            length += data.Length;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteUInt16(ushort value) {
            // High byte first, so 0x1234 is written as 0x12 then 0x34.
            buffer[length++] = (byte)((value & 65280) >> 8 & 255);
            buffer[length++] = (byte)(value & 255 & 255);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteUInt32(uint value) {
            buffer[length++] = (byte)((value & 4278190080u) >> 24 & 255u);
            buffer[length++] = (byte)((value & 16711680u) >> 16 & 255u);
            buffer[length++] = (byte)((value & 65280u) >> 8 & 255u);
            buffer[length++] = (byte)(value & 255u & 255u);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteInt64(long value) {
            // The upper 32 bits go first through WriteUInt32, then the lower four bytes, for eight
            // big-endian bytes in total.
            WriteUInt32((uint)(value >> 32));
            buffer[length++] = (byte)((value & 4278190080L) >> 24 & 255L);
            buffer[length++] = (byte)((value & 16711680L) >> 16 & 255L);
            buffer[length++] = (byte)((value & 65280L) >> 8 & 255L);
            buffer[length++] = (byte)(value & 255L & 255L);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte ReadByte() {
            return buffer[position++];
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ushort ReadUInt16() {
            // Needs two unread bytes: with position 9 and length 10 it returns 0 and leaves
            // position unchanged.
            if(position + 1 < length) {
                ushort value = (ushort)(buffer[position] << 8 | buffer[position + 1]);
                position += 2;
                return value;
            }
            return 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint ReadUInt32() {
            if(position + 3 < length) {
                uint value = (uint)buffer[position] << 24 | (uint)buffer[position + 1] << 16 | (uint)buffer[position + 2] << 8 | buffer[position + 3];
                position += 4;
                return value;
            }
            return 0u;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long ReadInt64() {
            if(position + 7 < length) {
                // Each ReadUInt32 advances position by 4; the eight-byte check above ensures both
                // succeed, so position ends 8 further on.
                long value = (long)ReadUInt32() << 32 | ReadUInt32();
                return value;
            }
            return 0L;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ReadBytes(int count) {
            // When fewer than count bytes remain, an empty array is returned and position stays
            // put.
            if(position + count <= length) {
                byte[] result = new byte[count];
                CopyRange(buffer, position, result, 0, count);
                position += count;
                return result;
            }
            return new byte[0];
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte GetByte(int index) {
            // Indexes at or past length read as 0 even though the array has more cells.
            if(index >= length) {
                return 0;
            }
            return buffer[index];
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetBuffer() {
            // Returns the live backing array, not a copy, at full capacity, so callers must bound
            // reads by Length.
            return buffer;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CheckRange(int offset, int count) {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CopyRange(Array source, int sourceIndex, Array destination, int destinationIndex, int count) {
            Array.Copy(source, sourceIndex, destination, destinationIndex, count);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeArray(Array array) {
            array.Initialize();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CopyAll(Array source, Array destination, int index) {
            source.CopyTo(destination, index);
        }
    }
}
#pragma warning restore 1701,1702
