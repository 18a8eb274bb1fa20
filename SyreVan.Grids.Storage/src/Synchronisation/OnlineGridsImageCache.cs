/*
 * Keeps one download task per image key for the life of the process, so concurrent and later
 * requests for the same category logo, white logo, bundle thumbnail or member photo share a single
 * download. Categories are keyed by slug and files by URL; each kind of image has its own
 * dictionary, which is locked during the lookup.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;

namespace SyreVan.Grids.Storage.Synchronisation
{
	public static class OnlineGridsImageCache
	{
		private static Dictionary<string, Task<byte[]>> _logoCache = new();
		private static Dictionary<string, Task<byte[]>> _whiteLogoCache = new();
		private static Dictionary<string, Task<byte[]>> _thumbnailCache = new();
		private static Dictionary<string, Task<byte[]>> _authorImageCache = new();

		public static Task<byte[]> GetCategoryLogo(OnlineGridsClient client, OnlineGridsGridBundleCategory category, CancellationToken cancellationToken = default)
			=> GetImageFunc(_logoCache, category.Slug, () => client.GetGridBundleCategoryLogoAsync(category, cancellationToken), cancellationToken);

		public static Task<byte[]> GetWhiteCategoryLogo(OnlineGridsClient client, OnlineGridsGridBundleCategory category, CancellationToken cancellationToken = default)
			=> GetImageFunc(_whiteLogoCache, category.Slug, () => client.GetGridBundleCategoryWhiteLogoAsync(category, cancellationToken), cancellationToken);

		public static Task<byte[]> GetGridBundleThumbnail(OnlineGridsClient client, OnlineGridsFile file, CancellationToken cancellationToken) 
			=> GetImageFunc(_thumbnailCache, file.Url, () => client.GetGridBundleThumbnailAsync(file, cancellationToken), cancellationToken);

		public static Task<byte[]> GetMemberPhoto(OnlineGridsClient client, OnlineGridsFile file, CancellationToken cancellationToken)
			=> GetImageFunc(_authorImageCache, file.Url, () => client.GetMemberPhotoAsync(file, cancellationToken), cancellationToken);

		private static Task<byte[]> GetImageFunc(Dictionary<string, Task<byte[]>> cache, string key, Func<Task<byte[]>> download, CancellationToken cancellationToken)
		{
			lock (cache)
			{
				// A faulted or cancelled task is replaced by a fresh download, so a failure is
				// retried on the next request; a task still running is returned as is, and it runs
				// under the cancellation token of the caller that started it, not this caller's.
				if (!cache.TryGetValue(key, out Task<byte[]>? task) || task.IsFaulted || task.IsCanceled)
				{
					cache[key] = task = download();
				}
				return task;
			}
		}
	}
}
