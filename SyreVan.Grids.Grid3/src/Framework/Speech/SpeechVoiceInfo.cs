/*
 * Describes a speech voice: its id, long name, speed and pitch support, download status and
 * version. It works out whether the voice is usable from a licence it fetches through the supplied
 * delegate.
 */
using System;
using SyreVan.Shop.Shared;

namespace SyreVan.Grids.Grid3.Framework.Speech;

public class SpeechVoiceInfo(Func<Licence> getLicence) : VoiceInfo
{
	readonly Func<Licence> _getLicence = getLicence;

	/// <summary>
	/// The delegate runs on every read, so IsLicensed sees the current licence.
	/// </summary>
	public Licence Licence => _getLicence();
	public string Id { get; set; }
	public string LongName { get; set; }
	public bool CanChangeSpeed { get; set; }
	public bool CanChangePitch { get; set; }
	public DownloadStatus Status { get; set; } = DownloadStatus.NotDownloaded;

	public bool IsLicensed
	{
		get
		{
			var status = Licence.LicenceState;
			// Only these three states count as licensed; any other state makes the voice
			// unlicensed.
			return status is LicenceStates.Valid or LicenceStates.FreeTrial or LicenceStates.SubscriptionValid;
		}
	}

	public bool UseSpeechProviderDownload { get; set; }

	public bool IsPersonalisedVoice { get; set; }

	public int Version { get; set; }
}
