/*
 * Stand-in for the accessible-apps S3 buckets (the server AccessibleAppsS3Client reads with
 * credentials this program doesn't hold): a folder on this machine serves as the bucket. Each file
 * is an object keyed by its path under the folder with forward slashes, and its ETag is the MD5 of
 * its content in lower-case hex, as S3 gives for an object uploaded whole. In testing mode only the
 * objects under the test folder are listed, as the S3 client does.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services.Abstract;
using SyreVan.Grids.Storage.Services;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services
{
    public class AccessibleAppsFolderClient : IAccessibleAppsRemoteResourceClient
    {
        private readonly string _bucketFolder;
        private readonly string _testFolderName;

        public bool IsTestingMode => string.IsNullOrWhiteSpace(_testFolderName) == false;

        public AccessibleAppsFolderClient(string bucketFolder, string testFolderName)
        {
            _bucketFolder = bucketFolder;
            _testFolderName = testFolderName;
        }

        public Task<IReadOnlyDictionary<string, string>> ListResources()
        {
            if (!Directory.Exists(_bucketFolder))
            {
                Logger.Instance.Error("No S3 objects on the remote bucket: " + _bucketFolder);
                return Task.FromResult<IReadOnlyDictionary<string, string>>(null);
            }

            var keys = Directory.EnumerateFiles(_bucketFolder, "*", SearchOption.AllDirectories)
                .Select(file => Path.GetRelativePath(_bucketFolder, file).Replace(Path.DirectorySeparatorChar, '/'));
            if (IsTestingMode)
            {
                keys = keys.Where(key => key.StartsWith(_testFolderName));
            }

            IReadOnlyDictionary<string, string> resources = keys.ToDictionary(key => key, key => ETag(File.ReadAllBytes(PathOf(key))));
            return Task.FromResult(resources);
        }

        public Task<S3Resource> GetResource(string key)
        {
            var data = File.ReadAllBytes(PathOf(key));
            return Task.FromResult(new S3Resource(new StreamReader(new MemoryStream(data)).ReadToEnd(), ETag(data)));
        }

        private string PathOf(string key) => Path.Combine(_bucketFolder, key.Replace('/', Path.DirectorySeparatorChar));

        private static string ETag(byte[] data) => Convert.ToHexStringLower(MD5.HashData(data));
    }
}
