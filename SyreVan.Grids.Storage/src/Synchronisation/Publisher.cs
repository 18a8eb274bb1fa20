/*
 * Builds a publishable manifest from an archive folder and then uploads whichever files the server
 * reports as missing. CreateModuleManifest walks the folder tree through AddFiles, recording each
 * file's path, size and hex hash. UpdateAsync pushes that manifest and then sends only the files
 * not yet marked uploaded. Both paths use ComputeHash, so the hashes they compare come from the
 * same caller-supplied function.
 */
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.IO;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Storage.Synchronisation.Serialisation;
using File = SyreVan.Grids.Storage.Synchronisation.OnlineGrids.File;

namespace SyreVan.Grids.Storage.Synchronisation
{
	/// <summary>
	/// Functions for publishing modules (pack files) to Online Grids
	/// </summary>
	public static class Publisher
	{
		public static ModuleManifest CreateModuleManifest(OnlineGridsClient client, OnlineGridsModule? existingModule, string name, IArchiveFolder archiveFolder, Func<Stream, byte[]> md5hash)
		{
			OnlineGridsModule module = existingModule ?? new OnlineGridsModule
			{
				Key = Regex.Replace(Regex.Replace(name, @"^(\s+)(.+)", @"-$2"), @"(.+)(\s+)$", @"$1-"),
				DisplayName = name,
				FolderName = name,
				TimeStamp = DateTime.Now.Ticks.ToString(),
				ModuleType = "GridBundle"
			};

			// An existing module also receives the folder's files appended to its list.
			AddFiles(module, archiveFolder, md5hash);
			return new ModuleManifest(module, client.DeviceId);
		}

		public static async Task UpdateAsync(OnlineGridsClient client, ModuleManifest manifest, IArchiveFolder archiveFolder, Func<Stream, byte[]> hash, Action<double> progress, CancellationToken cancellationToken)
		{
			// The client calls are awaited synchronously inside Task.Run, so this whole sequence
			// runs on a pool thread.
			await Task.Run(() =>
			{
				OnlineGridsModule m = client.PushModuleAsync(manifest.ToOnlineGridsModule(), cancellationToken).GetAwaiter().GetResult();

				File[] files = m.Files.Where(f => !f.Uploaded).ToArray();
				double uploaded = 0;
				progress(0);
				if (files.Any())
				{
					double total = files.Sum(x => x.Size);
					foreach (File file in files)
					{
						byte[] bytes;
						using (Stream stream = archiveFolder.GetEntry(file.RelativePath).Read())
						{
							bytes = stream.ToBytes();
						}
						// The file is re-read and re-hashed, so content changed since the manifest
						// was built stops the upload.
						if (ComputeHash(bytes, hash) != file.MD5)
						{
							throw new Exception("MD5 mismatch.");
						}
						client.PushFileAsync(m, file.MD5, bytes, cancellationToken).GetAwaiter().GetResult();

						// Progress is a running percentage of bytes. For files of 30 and 70 bytes
						// it reports 30, then 100.
						uploaded += file.Size / total * 100;
						progress(uploaded);
					}
				}
				progress(100);
			});
		}

		private static void AddFiles(OnlineGridsModule module, IArchiveFolder folder, Func<Stream, byte[]> hash)
		{
			// Direct entries are added before recursing into subfolders, giving a depth-first
			// order.
			foreach (IArchiveEntry entry in folder.GetEntries(false))
			{
				byte[] bytes;
				using (Stream stream = entry.Read())
				{
					bytes = stream.ToBytes();
				}
				module.Files.Add(new File
				{
					RelativePath = entry.FullName,
					Size = bytes.Length,
                    MD5 = ComputeHash(bytes, hash)
				});
			}

			foreach (IArchiveFolder subfolder in folder.GetFolders())
			{
				AddFiles(module, subfolder, hash);
			}
		}

		internal static string ComputeHash(byte[] bytes, Func<Stream, byte[]> hash)
		{
			byte[] hashBytes;
			using (MemoryStream ms = new(bytes))
			{
				hashBytes = hash(ms);
			}
			StringBuilder builder = new();
			foreach (byte b in hashBytes)
			{
				// Two lowercase hex characters per byte, so a 16-byte digest gives 32 characters.
				builder.Append(b.ToString("x2"));
			}
			return builder.ToString();
		}
	}
}
