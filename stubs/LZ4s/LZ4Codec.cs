// Stand-in for the LZ4s codec library: raw LZ4 blocks, handed on to K4os.Compression.LZ4.
using System;
using K4os.Compression.LZ4;

namespace LZ4s
{
    public static class LZ4Codec
    {
        /// <summary>Compresses input[offset..offset+length) into one raw LZ4 block.</summary>
        public static byte[] Encode32(byte[] input, int inputOffset, int inputLength)
        {
            var output = new byte[K4os.Compression.LZ4.LZ4Codec.MaximumOutputSize(inputLength)];
            int written = K4os.Compression.LZ4.LZ4Codec.Encode(input, inputOffset, inputLength, output, 0, output.Length);
            Array.Resize(ref output, written);
            return output;
        }

        /// <summary>Decompresses one raw LZ4 block into outputLength bytes.</summary>
        public static byte[] Decode32(byte[] input, int inputOffset, int inputLength, int outputLength)
        {
            var output = new byte[outputLength];
            int written = K4os.Compression.LZ4.LZ4Codec.Decode(input, inputOffset, inputLength, output, 0, outputLength);
            if (written != outputLength)
                throw new ArgumentException("LZ4 block is corrupt or its length is wrong");
            return output;
        }

    }
}
