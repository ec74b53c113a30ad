using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace SoilOfficeLibrary.BL
{
    /// <summary>
    /// Shared helpers: XML serialization, the project file's encryption, angle conversion and
    /// double comparison.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// The key project files are encrypted with.
        /// </summary>
        public static readonly byte[] ProjectFileKey = SHA256.HashData(Encoding.UTF8.GetBytes("SoilOfficeLibrary.BL.SoilProject"));

        private const int NonceSize = 12;
        private const int TagSize = 16;

        public static byte[] XmlSerializeObject(object obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new XmlSerializer(obj.GetType()).Serialize(stream, obj);
                return stream.ToArray();
            }
        }

        public static T xmlDeserializeObject<T>(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        /// <summary>
        /// AES-GCM: the output is nonce, tag, then the cipher text, so a damaged file fails its tag
        /// check on decryption.
        /// </summary>
        public static byte[] EncryptByteArray(byte[] data, byte[] key)
        {
            byte[] result = new byte[NonceSize + TagSize + data.Length];
            Span<byte> nonce = result.AsSpan(0, NonceSize);
            RandomNumberGenerator.Fill(nonce);
            using (AesGcm aes = new AesGcm(key, TagSize))
            {
                aes.Encrypt(nonce, data, result.AsSpan(NonceSize + TagSize), result.AsSpan(NonceSize, TagSize));
            }
            return result;
        }

        /// <summary>
        /// Throws CryptographicException when the data is damaged or was written with another key.
        /// </summary>
        public static byte[] DecryptByteArray(byte[] data, byte[] key)
        {
            if (data.Length < NonceSize + TagSize)
                throw new CryptographicException("The data is too short to be an encrypted project.");
            byte[] result = new byte[data.Length - NonceSize - TagSize];
            using (AesGcm aes = new AesGcm(key, TagSize))
            {
                aes.Decrypt(data.AsSpan(0, NonceSize), data.AsSpan(NonceSize + TagSize), data.AsSpan(NonceSize, TagSize), result);
            }
            return result;
        }

        public static double DegreeToRadian(double degree)
        {
            return degree * Math.PI / 180;
        }

        public static bool DoubleEquals(double a, double b, double tolerance)
        {
            return a == b || Math.Abs(a - b) <= tolerance;
        }
    }
}
