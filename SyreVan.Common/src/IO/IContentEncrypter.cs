using System.IO;

namespace SyreVan.IO
{
    /// <summary>
    /// Encrypts and decrypts the content of protected files (licensed grid sets, symbol and sound
    /// libraries). Its key decides what can be read; nothing here holds one.
    /// </summary>
    public interface IContentEncrypter
    {
        void Encrypt(byte[] data, Stream output);

        Stream Decrypt(byte[] data);
    }
}
