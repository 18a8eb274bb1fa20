using System;
using System.IO;
using System.Security.Cryptography;
using SyreVan.IO;

namespace SyreVan.Grids.Storage.Services
{
    /// <summary>
    /// The content hash Dropbox gives each file: the content is split into blocks of 4 MiB, each block is hashed
    /// with SHA-256, and the hash of those hashes put together is written as lower-case hex.
    /// </summary>
    public class DropboxHasher : IDropboxHasher
    {
        private const int BlockSize = 4 * 1024 * 1024;

        public string ComputeHash(IArchiveEntry entry)
        {
            using (var stream = entry.Read())
            {
                return ComputeHash(stream);
            }
        }

        public static string ComputeHash(Stream stream)
        {
            using (var overall = IncrementalHash.CreateHash(HashAlgorithmName.SHA256))
            {
                var block = new byte[BlockSize];
                int length;
                while ((length = ReadBlock(stream, block)) > 0)
                {
                    overall.AppendData(SHA256.HashData(block.AsSpan(0, length)));
                }
                return Convert.ToHexString(overall.GetHashAndReset()).ToLowerInvariant();
            }
        }

        private static int ReadBlock(Stream stream, byte[] block)
        {
            int total = 0, read;
            while (total < block.Length && (read = stream.Read(block, total, block.Length - total)) > 0)
            {
                total += read;
            }
            return total;
        }
    }
}
