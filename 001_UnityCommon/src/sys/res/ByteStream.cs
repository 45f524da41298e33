/*
 * Reads little-endian binary data through BinaryReader and pads every read to its natural
 * alignment. Alignment is counted from where the wrapper started, not from the stream's absolute
 * position. The _pos counter mirrors the bytes consumed, and align and seek move forward by
 * reading and discarding bytes, so the base stream need not support seeking.
 */
using System;
using System.IO;

namespace sys.res
{
    /// <summary>
    /// Pour Streaming similaire e Flash
    /// </summary>
    public class ByteStream
    {
        private BinaryReader _reader;
        private System.Text.UTF8Encoding _encoding;

        /// <summary>
        /// Offset relative to the stream position at construction; all alignment math uses it.
        /// </summary>
        private long _pos;

        public ByteStream(Stream stream)
        {
            _reader = new BinaryReader(stream);
            _encoding = new System.Text.UTF8Encoding();
            _pos = 0;
        }

        public int size()
        {
            return (int)_reader.BaseStream.Length;
        }

        public long offset()
        {
            return _pos;
        }

        public bool IsOpened()
        {
            return (_reader != null);
        }

        public void Close()
        {
            _reader.Close();
            _reader = null;
        }

        public byte readByte()
        {
            align(1);
            _pos += 1;
            return _reader.ReadByte();

        }

        public sbyte readSByte()
        {
            align(1);
            _pos += 1;
            return _reader.ReadSByte();
        }

        public int readInt()
        {
            align(4);
            _pos += 4;
            return _reader.ReadInt32();
        }


        public uint readUInt()
        {
            align(4);
            _pos += 4;
            return _reader.ReadUInt32();
        }

        public Int16 readShort()
        {
            align(2);
            _pos += 2;
            return _reader.ReadInt16();
        }

        public UInt16 readUShort()
        {
            align(2);
            _pos += 2;
            return _reader.ReadUInt16();
        }

        public float readFloat()
        {
            align(4);
            _pos += 4;
            return _reader.ReadSingle();
        }

        public double readDouble()
        {
            // Doubles are padded to a 4-byte boundary, not an 8-byte one.
            align(4);
            _pos += 8;
            return _reader.ReadDouble();
        }


        public string readString()
        {
            align(4);
            // Layout is a 4-byte length, then that many bytes, then padding to the next 4-byte
            // boundary. The last counted byte is left out of the decoded text, so a length of 0 or
            // 1 yields an empty string.
            int length = _reader.ReadInt32();
            _pos += 4;
            // Rejects a negative length, or on a seekable stream one larger than the bytes left,
            // before any buffer is allocated.
            if (length < 0 || _reader.BaseStream.CanSeek && length > _reader.BaseStream.Length - _reader.BaseStream.Position)
            {
                throw new InvalidDataException("Invalid string length: " + length);
            }
            byte[] data = _reader.ReadBytes(length);
            _pos += length;
            align(4);
            if (length > 0)
            {
                return _encoding.GetString(data, 0, length - 1);
            }
            return String.Empty;
        }


        public int read(ref Byte[] data, int length)
        {
            int read = _reader.Read(data, 0, length);
            _pos += read;
            return read;
        }

        public long seek(long pos)
        {
            // Only forward moves take effect: a target behind _pos gives a negative count, and the
            // loop does nothing.
            skip(pos - _pos);
            return _pos;
        }

        public long position()
        {
            return _pos;
        }

        public long tell()
        {
            return position();
        }

        private void skip(long numBytes)
        {
            for (long i = 0; i < numBytes; ++i)
            {
                ++_pos;
                _reader.ReadByte();
            }
        }

        private void align(int alignSize)
        {
            long mask = alignSize - 1;
            // Rounds up to a multiple of alignSize, which must be a power of two. For _pos 5 and
            // alignSize 4, mask is 3 and (5+3)&~3 gives 8, so three bytes are skipped.
            long alignPos = (_pos + mask) & ~mask;
            seek(alignPos);
        }

    }

}
