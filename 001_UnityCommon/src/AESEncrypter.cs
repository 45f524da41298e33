/*
 * LZ4-compresses data and then AES-encrypts it with a key derived from the password and salt;
 * decryption runs the same steps in reverse and needs the original uncompressed length.
 */
using System.Security.Cryptography;

using UnityEngine;

using LZ4;

public static class AESEncrypter
{
    public static byte[] Lz4Encrypt(byte[] plain, string password, string salt)
    {
        byte[] lz4 = LZ4Codec.Encode(plain, 0, plain.Length);
        return CipherUtility.Encrypt<AesManaged>(lz4, password, salt);
    }

    /// <summary>
    /// uncompressedLength must equal plain.Length at encryption time.
    /// </summary>
    public static byte[] Lz4Decrypt(int uncompressedLength, byte[] encrypted, string password, string salt)
    {
        byte[] decrypted = CipherUtility.Decrypt<AesManaged>(encrypted, password, salt);
        return LZ4Codec.Decode(decrypted, 0, decrypted.Length, uncompressedLength);
    }
}
