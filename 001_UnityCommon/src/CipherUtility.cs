/*
 * Encrypts and decrypts byte arrays with any symmetric algorithm that has a public parameterless
 * constructor. Key and IV both come from a password and salt through Rfc2898DeriveBytes (PBKDF2).
 * Both directions derive the same bytes in the same order, which is what lets Decrypt undo
 * Encrypt.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

class CipherUtility
{
    /// <summary>
    /// Drains the reader in 4096-byte chunks until Read returns 0, because the decrypted length is
    /// not known in advance.
    /// </summary>
    private static byte[] ReadAllBytes(BinaryReader reader)
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            byte[] buffer = new byte[4096];

            int count;

            while ((count = reader.Read(buffer, 0, buffer.Length)) != 0)
            {
                memoryStream.Write(buffer, 0, count);
            }

            return memoryStream.ToArray();
        }
    }

    public static byte[] Encrypt<T>(byte[] value, string password, string salt)
        where T : SymmetricAlgorithm, new()
    {
        DeriveBytes rgb = new Rfc2898DeriveBytes(password, Encoding.Unicode.GetBytes(salt));

        SymmetricAlgorithm algorithm = new T();

        // Key and IV are read one after the other from the same derived stream, key first;
        // swapping the calls would give values that differ from those Decrypt uses. With
        // AesManaged defaults this is 256 >> 3 = 32 key bytes, then 128 >> 3 = 16 IV bytes.
        byte[] rgbKey = rgb.GetBytes(algorithm.KeySize >> 3);
        byte[] rgbIV = rgb.GetBytes(algorithm.BlockSize >> 3);

        ICryptoTransform transform = algorithm.CreateEncryptor(rgbKey, rgbIV);

        using (MemoryStream stream = new MemoryStream())
        {
            using (CryptoStream cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Write))
            {
                using (BinaryWriter writer = new BinaryWriter(cryptoStream, Encoding.Unicode))
                {
                    writer.Write(value);
                }
            }
            // Read only after the writer and crypto stream are disposed, since disposing them
            // writes the final padded block.
            return stream.ToArray();
        }
    }

    public static byte[] Decrypt<T>(byte[] value, string password, string salt)
        where T : SymmetricAlgorithm, new()
    {
        DeriveBytes rgb = new Rfc2898DeriveBytes(password, Encoding.Unicode.GetBytes(salt));

        SymmetricAlgorithm algorithm = new T();

        byte[] rgbKey = rgb.GetBytes(algorithm.KeySize >> 3);
        byte[] rgbIV = rgb.GetBytes(algorithm.BlockSize >> 3);

        ICryptoTransform transform = algorithm.CreateDecryptor(rgbKey, rgbIV);

        using (MemoryStream stream = new MemoryStream(value))
        {
            using (CryptoStream cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Read))
            {
                using (BinaryReader reader = new BinaryReader(cryptoStream, Encoding.Unicode))
                {
                    return ReadAllBytes(reader);
                }
            }
        }
    }
}
