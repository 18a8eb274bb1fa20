/*
 * Lists accessible apps resources in S3. A blank or whitespace test folder name selects the live
 * bucket. Any other value selects the test bucket and turns on testing mode, where only keys under
 * that folder are returned. ListResources pages through the whole bucket and returns key-to-ETag
 * pairs, which the caches compare against their stored ETags to decide what to fetch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services.Abstract;
using SyreVan.Grids.Storage.Services;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services
{
    public class AccessibleAppsS3Client : S3Client, IAccessibleAppsRemoteResourceClient
    {
        private const string AccessibleAppsLiveBucketName = "accessible-apps-live";
        private const string AccessibleAppsTestBucketName = "accessible-apps-test";

        private readonly string _testFolderName;

        /// <summary>
        /// Derived from the same folder name test as the constructor's bucket choice, so the flag
        /// and the bucket always agree.
        /// </summary>
        public bool IsTestingMode => string.IsNullOrWhiteSpace(_testFolderName) == false;

        public AccessibleAppsS3Client(string testFolderName) :
            base(string.IsNullOrWhiteSpace(testFolderName) ? AccessibleAppsLiveBucketName : AccessibleAppsTestBucketName)
        {
            _testFolderName = testFolderName;
        }

        /// <summary>
        /// This will get the keys of the items listed in the specified S3 bucket along with the resources Etag
        /// These keys can be used to equality check and then perform requests for the changed resoucres
        /// </summary>
        /// <returns> A collection of resourceKey and it's Etags </returns>
        public async Task<IReadOnlyDictionary<string, string>> ListResources()
        {
            using (var client = CreateClient())
            {
                var listObjectsRequest = new ListObjectsV2Request { BucketName = _bucketName };

                try
                {
                    var listObjectsResponse = await client.ListObjectsV2Async(listObjectsRequest);

                    var responses = listObjectsResponse.S3Objects;

                    // S3 returns listings in pages. The continuation token requests the next page
                    // while IsTruncated is true, and each page is appended to the first page's
                    // list.
                    while (responses != null && listObjectsResponse.IsTruncated == true)
                    {
                        listObjectsRequest.ContinuationToken = listObjectsResponse.NextContinuationToken;
                        listObjectsResponse = await client.ListObjectsV2Async(listObjectsRequest);
                        if (listObjectsResponse.S3Objects != null)
                        {
                            responses.AddRange(listObjectsResponse.S3Objects);
                        }
                    }

                    // Null here means the first page carried no object list. The cache base treats
                    // a null result as nothing to sync.
                    if (responses == null)
                    {
                        Logger.Instance.Error("No S3 objects on the remote bucket: " + _bucketName);
                        return null;
                    }

                    if (IsTestingMode == false)
                    {
                        // S3 keys are unique within a bucket, so ToDictionary has no duplicates to
                        // reject.
                        return responses.ToDictionary(key => key.Key, value => TrimEtag(value.ETag));
                    }

                    // Keeps keys that begin with the test folder name and drops keys ending in
                    // "/", which are folder placeholders rather than files.
                    responses = responses.Where(s3Object => s3Object.Key.StartsWith(_testFolderName))
                        .Where(s3Object => s3Object.Key.EndsWith("/") == false).ToList();
                    Logger.Instance.Info($"Accessible apps: Testing {_testFolderName} which contains {responses.Count} items");
                    return responses.ToDictionary(key => key.Key, value => TrimEtag(value.ETag));
                }
                catch (AmazonServiceException e)
                {
                    // Service errors are logged and then reported as null, the same as an empty
                    // listing.
                    Logger.Instance.Error($"Accessible apps S3 client failed to list all items on the remote. Exception: {e}");
                }

                return null;
            }
        }
    }
}
