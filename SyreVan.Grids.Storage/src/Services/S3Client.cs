/*
 * Reads one text object from an S3 bucket and returns its content together with its ETag stripped
 * of quotes. Each call creates and disposes a client that uses shared static credentials and
 * settings: the EUWest1 endpoint, a 10-second timeout and one retry.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using SyreVan.Services;

namespace SyreVan.Grids.Storage.Services
{
    /// <inheritdoc />
    public class S3Client : IS3Client
    {
        public const string GridConfigBucketName = "grid-config";

        #region AWS Connection details

        private const string AccessKey = "YOUR_AWS_ACCESS_KEY_ID"; // Access key with read credentials for the grid-config bucket
        private const string SecretKey = "YOUR_AWS_SECRET_ACCESS_KEY"; // Secret key matching the access key
        /// <summary>
        /// Built once in the static constructor from the two constants above.
        /// </summary>
        private static readonly BasicAWSCredentials _basicAwsCredentials;   // Credentials to AWS Bucket

        #endregion AWS Connection details
        protected readonly string _bucketName;

        private static readonly AmazonS3Config _amazonS3Config = new()
        {
            RegionEndpoint = RegionEndpoint.EUWest1,
            Timeout = TimeSpan.FromSeconds(10),
            MaxErrorRetry = 1
        };

        public S3Client(string bucketname)
        {
            _bucketName = bucketname;
        }

        static S3Client()
        {
            _basicAwsCredentials = new(AccessKey, SecretKey);
        }

        /// <summary>
        /// Service errors are logged and rethrown. Other exception types propagate without being
        /// logged.
        /// </summary>
        public async Task<S3Resource> GetResource(string key)
        {
            using AmazonS3Client client = CreateClient();

            try
            {
                using GetObjectResponse response = await client.GetObjectAsync(_bucketName, key);
                using Stream responseStream = response.ResponseStream;
                // The whole object is read into memory as a single string.
                return new S3Resource(await new StreamReader(responseStream).ReadToEndAsync(), TrimEtag(response.ETag));
            }
            catch (AmazonServiceException e)
            {
                Logger.Instance.Error($"S3 client failed to list all items on the remote. Exception: {e}");
                throw;
            }
        }

        /// <summary>
        /// Removes surrounding double quotes, for example turning "abc123" in quotes into abc123.
        /// </summary>
        protected static string TrimEtag(string rawEtag) => rawEtag.Trim('"');

        protected static AmazonS3Client CreateClient() => new(_basicAwsCredentials, _amazonS3Config);
    }
}
