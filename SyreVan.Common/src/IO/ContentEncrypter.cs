/*
 * Stand-in for the program's content encryption (licensed grid sets, symbol and sound libraries):
 * its key is the maker's and can't be had. Without a key it refuses to encrypt or decrypt, so
 * protected content stays closed. Given a key, it does the real work: AES-256 with a key derived
 * from the given one, and a random IV stored before each content.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace SyreVan.IO
{
    public sealed class ContentEncrypter : IContentEncrypter
    {
        private const int IvLength = 16;
        private readonly byte[] _key;

        public ContentEncrypter(byte[] key = null)
        {
            _key = key == null ? null : SHA256.HashData(key);
        }

        public void Encrypt(byte[] data, Stream output)
        {
            using (Aes aes = CreateAes())
            {
                aes.GenerateIV();
                output.Write(aes.IV, 0, aes.IV.Length);
                byte[] encrypted = aes.EncryptCbc(data, aes.IV);
                output.Write(encrypted, 0, encrypted.Length);
            }
        }

        public Stream Decrypt(byte[] data)
        {
            using (Aes aes = CreateAes())
            {
                if (data.Length < IvLength)
                    throw new CryptographicException("The content is not encrypted content.");
                return new MemoryStream(aes.DecryptCbc(data.AsSpan(IvLength), data.AsSpan(0, IvLength)), false);
            }
        }

        private Aes CreateAes()
        {
            if (_key == null)
                throw new UnauthorizedAccessException("No content key: protected content can be neither read nor written.");
            Aes aes = Aes.Create();
            aes.Key = _key;
            return aes;
        }
    }
}
