using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Save-file encryption used by GameSaver. The key string (GameRootManager.ROOT_CODE, which may be
/// empty) is turned into a 256-bit AES key by SHA-256 of its UTF-8 bytes. Each encryption uses a
/// fresh random IV, written in front of the ciphertext; decryption reads it back from there.
/// </summary>
public static class AESEncryption
{
    /// <summary>
    /// Encrypts the UTF-8 bytes of plainText. The result is the 16-byte IV followed by the
    /// ciphertext (CBC, PKCS7 padding).
    /// </summary>
    public static byte[] AESEncrypt(string plainText, string key)
    {
        byte[] plainBytes = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
        using (Aes aes = Aes.Create())
        {
            aes.Key = DeriveKey(key);
            aes.GenerateIV();
            using (MemoryStream stream = new MemoryStream())
            {
                stream.Write(aes.IV, 0, aes.IV.Length);
                using (CryptoStream crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    crypto.Write(plainBytes, 0, plainBytes.Length);
                }
                return stream.ToArray();
            }
        }
    }

    /// <summary>
    /// Reverses AESEncrypt and returns the plain bytes (UTF-8 text). GameSaver reads them as a
    /// stream, so bytes rather than a string come back. A wrong key or damaged data throws
    /// CryptographicException.
    /// </summary>
    public static byte[] AESDecrypt(byte[] data, string key)
    {
        using (Aes aes = Aes.Create())
        {
            int ivLength = aes.BlockSize / 8;
            if (data == null || data.Length < ivLength)
            {
                throw new CryptographicException("Encrypted data is shorter than its IV.");
            }
            byte[] iv = new byte[ivLength];
            Buffer.BlockCopy(data, 0, iv, 0, ivLength);
            aes.Key = DeriveKey(key);
            aes.IV = iv;
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                return decryptor.TransformFinalBlock(data, ivLength, data.Length - ivLength);
            }
        }
    }

    static byte[] DeriveKey(string key)
    {
        using (SHA256 sha = SHA256.Create())
        {
            return sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
        }
    }
}
