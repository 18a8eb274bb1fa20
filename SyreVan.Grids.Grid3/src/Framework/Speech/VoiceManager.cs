/*
 * Lists the provider's downloadable voices and downloads them. GetVoices sends the current
 * languages to the provider off the caller's thread and turns its JSON answer into voice infos,
 * each reporting a full licence. Both kinds of download run through DownloadAsync. It moves the
 * voice's Status from Pending to Installed or NotDownloaded, counts running downloads for
 * IsUpdating, and raises FinishedDownloadingProduct only on success. The notification and
 * prepared-update members do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SyreVan.Grids.Grid3.Framework.Speech.MelmeDex;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Speech;
using SyreVan.Speech.MelmeDex;
using SyreVan.Speech.SpeechEngines.MelmeDex;
using TonicStandard;

namespace SyreVan.Grids.Grid3.Framework.Speech
{
	/// <summary>
	/// The voices the voice provider (MelmeDex) offers for download: its catalogue, and downloads into the voice cache
	/// that the provider's speech engine speaks from. The provider's server checks the program's key and the user's
	/// account; what it refuses is neither listed nor downloaded. The prepared updates it notifies of are its
	/// downloads, which install as they finish.
	/// </summary>
	public sealed class VoiceManager : IVoiceManager, IMelmeDexApiVoiceManager
	{
		/// <summary>
		/// Stores and lists the downloaded generic voices. Its Path is also the folder given to the
		/// provider client.
		/// </summary>
		private readonly VoiceCache _cache;
		/// <summary>
		/// The provider's client, built with the program's key and the cache folder.
		/// </summary>
		private readonly MelmeDexVoiceManager _provider;
		/// <summary>
		/// Called on every GetVoices, so each fetch asks for the current languages.
		/// </summary>
		private readonly Func<IEnumerable<string>> _getLanguages;
		/// <summary>
		/// The number of downloads under way. It changes only through Interlocked in SetDownloads.
		/// </summary>
		private int _downloads;

		public VoiceManager(VoiceCache cache, string customerKey, Func<IEnumerable<string>> getLanguages)
		{
			_cache = cache;
			_provider = new MelmeDexVoiceManager(customerKey, cache.Path);
			_getLanguages = getLanguages;
		}

		/// <summary>
		/// True while any download runs: with two downloads running, it stays true until both have
		/// finished.
		/// </summary>
		public bool IsUpdating => _downloads > 0;

		public event EventHandler IsUpdatingChanged;

		public event EventHandler<FinishedDownloadingProductEventArgs> FinishedDownloadingProduct;

		public void BeginSetNotifications(UserViewModel user, bool checkEventLog)
		{
		}

		public void BeginPreparingUpdates()
		{
		}

		/// <summary>
		/// Nothing is ever prepared, so nothing is installed.
		/// </summary>
		public bool InstallPreparedUpdates() => false;

		/// <summary>
		/// Every voice in the cache is reported as installed.
		/// </summary>
		public IEnumerable<SpeechVoiceInfo> DownloadedVoices()
		{
			return _cache.EnumerateDownloadedGenericVoices().Select(v => CreateVoice(v.Id, v.Version, v.Name, v.Locale, v.Description, v.Gender, v.Age, DownloadStatus.Installed));
		}

		public void DownloadGenericVoiceFile(SpeechVoiceInfo voice)
		{
			// The returned task is discarded. The outcome shows in the voice's Status, the log and
			// the events.
			_ = DownloadAsync(voice, () => _cache.DownloadGenericVoice(new GenericVoice(voice)));
		}

		public void DownloadPersonalisedVoiceFile(SpeechVoiceInfo voice, string username, string password)
		{
			_ = DownloadAsync(voice, async () =>
			{
				// Only the answer "0" counts as success. Any other answer becomes an exception, so
				// DownloadAsync logs it and marks the voice NotDownloaded.
				var result = await _provider.download_personalised_voice_fileAsync(voice.Id, voice.Version, username, password);
				if (result != "0")
					throw new InvalidOperationException("The voice provider refused the download: " + result);
			});
		}

		private async Task DownloadAsync(SpeechVoiceInfo voice, Func<Task> download)
		{
			// Pending is set before the count rises, so listeners told of the change see the voice
			// as pending.
			voice.Status = DownloadStatus.Pending;
			SetDownloads(+1);
			try
			{
				// Task.Run keeps even the synchronous start of the download off the caller's
				// thread.
				await Task.Run(download);
				voice.Status = DownloadStatus.Installed;
				Logger.Instance.Info($"Voice '{voice.Name}' downloaded.");
			}
			catch (Exception e)
			{
				voice.Status = DownloadStatus.NotDownloaded;
				Logger.Instance.Warn($"Voice '{voice.Name}' was not downloaded: {e.Message}");
			}
			finally
			{
				SetDownloads(-1);
			}
			// Raised after the finally block, so the count has already dropped when handlers run.
			if (voice.Status == DownloadStatus.Installed)
				FinishedDownloadingProduct?.Invoke(this, new FinishedDownloadingProductEventArgs(voice.ProductKey ?? string.Empty, voice.Id));
		}

		private void SetDownloads(int change)
		{
			// Interlocked keeps concurrent downloads from losing a change. The event is raised on
			// whichever thread made the change.
			Interlocked.Add(ref _downloads, change);
			IsUpdatingChanged?.Invoke(this, EventArgs.Empty);
		}

		public VoiceStatusInfo GetPersonalisedVoicesInfo(string username, string password)
		{
			// Blocks until the provider answers; a failure comes out as an AggregateException.
			var answer = _provider.get_personalised_voices_infoAsync(username, password).Result;
			switch (answer)
			{
				// A few fixed answers give an empty list with different flags; any other answer is
				// parsed as a JSON object.
				case "1":
					return new VoiceStatusInfo(Array.Empty<SpeechVoiceInfo>(), true);
				case "3":
				case "4":
					return new VoiceStatusInfo(Array.Empty<SpeechVoiceInfo>(), false, false);
			}
			var info = JObject.Parse(answer);
			// Voices come from the "account" array, or an empty list if it is missing. The
			// top-level isDownloaded flag applies to every voice.
			var voices = (info["account"] as JArray)?.OfType<JObject>().Select(v => ReadVoice(v, (bool?)info["isDownloaded"] == true)).ToList() ?? new List<SpeechVoiceInfo>();
			voices.ForEach(v => v.IsPersonalisedVoice = true);
			return new VoiceStatusInfo(voices, false);
		}

		public void RefreshVoices()
		{
		}

		public string GetGenericVoices(string locale)
		{
			try
			{
				// Blocks on the answer. Only an HttpRequestException underneath is turned into
				// "1"; other failures propagate.
				return _provider.get_generic_voices_infoAsync(locale).Result;
			}
			catch (AggregateException e) when (e.GetBaseException() is System.Net.Http.HttpRequestException)
			{
				// The provider's host answers but its server can't be reached: as with no connection.
				Logger.Instance.Warn($"The voice provider could not be reached: {e.GetBaseException().Message}");
				// GetVoices reads this answer as no connection.
				return "1";
			}
		}

		public async Task<IEnumerable<SpeechVoiceInfo>> GetVoices()
		{
			// For example, "en-GB" and "FR" become "en-gb;fr".
			var locales = string.Join(";", _getLanguages().Select(l => l.ToLowerInvariant()));
			var answer = await Task.Run(() => GetGenericVoices(locales));
			// Any other answer must be a JSON array, or JArray.Parse throws.
			if (answer == "1" || answer == "4")
			{
				Logger.Instance.Warn($"The voice provider lists no voices ({(answer == "1" ? "no connection" : "the program's key was refused")}).");
				return Array.Empty<SpeechVoiceInfo>();
			}
			// Each voice carries its own isDownloaded flag.
			return JArray.Parse(answer).OfType<JObject>().Select(v => ReadVoice(v, (bool?)v["isDownloaded"] == true)).ToList();
		}

		private static SpeechVoiceInfo ReadVoice(JObject voice, bool downloaded)
		{
			// Field names match in any case; a missing field gives null.
			string Text(string name) => (string)voice.GetValue(name, StringComparison.OrdinalIgnoreCase);
			// A missing or unknown gender or age leaves the enum's default value.
			Enum.TryParse(Text("gender"), true, out VoiceGender gender);
			Enum.TryParse(Text("age"), true, out VoiceAge age);
			// The version defaults to 1 when it is missing.
			return CreateVoice(Text("id"), (int?)voice.GetValue("version", StringComparison.OrdinalIgnoreCase) ?? 1, Text("name"), Text("locale"), Text("description"), gender, age,
				downloaded ? DownloadStatus.Installed : DownloadStatus.NotDownloaded);
		}

		private static SpeechVoiceInfo CreateVoice(string id, int version, string name, string locale, string description, VoiceGender gender, VoiceAge age, DownloadStatus status)
		{
			// Every voice built here reports a full licence and is downloaded through the
			// provider. A missing name falls back to the id.
			return new SpeechVoiceInfo(() => new Licence(LicenceStates.FullyLicensed, 0))
			{
				Id = id,
				Version = version,
				Name = name ?? id,
				Language = locale,
				Description = description,
				Gender = gender,
				Age = age,
				Status = status,
				UseSpeechProviderDownload = true,
			};
		}

		/// <summary>A catalogue voice as the voice cache records its download.</summary>
		private sealed class GenericVoice : IGenericVoiceInfo
		{
			/// <summary>
			/// The voice's Language is recorded as the cache's Locale.
			/// </summary>
			public GenericVoice(SpeechVoiceInfo voice)
			{
				Id = voice.Id;
				Version = voice.Version;
				Name = voice.Name;
				Description = voice.Description;
				Locale = voice.Language;
				Gender = voice.Gender;
				Age = voice.Age;
			}

			public string Id { get; }
			public int Version { get; }
			public string Name { get; }
			public string Description { get; }
			public string Locale { get; }
			public VoiceGender Gender { get; }
			public VoiceAge Age { get; }
		}
	}
}
