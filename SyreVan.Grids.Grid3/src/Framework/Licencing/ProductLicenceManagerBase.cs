/*
 * Shared base for licence managers. Subclasses supply product, grid set and activation logic. This
 * class builds the combined licence list from symbol libraries and voices, caches voice banking
 * licences per locale, and clears cached licence state when a licence changes. Licence changes
 * should go through RaiseLicenceChanged, so the cache and symbol library licences are reset before
 * listeners run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Voices.ViewModels;
using SyreVan.Grids.Storage.Synchronisation;
using SyreVan.Symbols;
using SyreVan.Symbols.SymbolLibraryService;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Framework.Licencing
{
	public abstract class ProductLicenceManagerBase : IProductLicenceManager
	{
		protected ProductLicenceManagerBase()
		{
		}

		public event EventHandler<ValueEventArgs<string>> LicenceChanged;

		public virtual void RaiseLicenceChanged(string licenceKey)
		{
			// Make sure we ClearLicenceState before notifying the ProductLicenceManager
			// Otherwise there could be cases where a scan can happen with the old voice licence state
			ClearSymbolLibraryLicence(licenceKey);
			// Drops every cached voice banking licence, so the next GetVoiceBankingLicence call
			// for any locale recomputes from the current licences.
			_voiceBankLicences.Clear();

			LicenceChanged?.Invoke(this, new ValueEventArgs<string>(licenceKey));
		}

		private void ClearSymbolLibraryLicence(string licenceKey)
		{
			// A null or empty key invalidates nothing. Only libraries whose LicenceKey equals the
			// key exactly are invalidated.
			if (string.IsNullOrEmpty(licenceKey))
				return;

			var symbolLibraryService = SyreVan.Services.ServiceContainer.GlobalInstance.GetService<ISymbolLibraryService>();

			foreach (var library in symbolLibraryService.GetLibraryIds().Select(x => symbolLibraryService.GetLibrary(x)).Where(x => x.LicenceKey == licenceKey))
			{
				library.InvalidateLicence();
			}
		}

		protected abstract IEnumerable<LicenceItem> GetGrid3Licences();

		protected abstract IEnumerable<LicenceItem> GetGridSetLicences(IEnumerable<string> installedProducts);

		protected abstract string[] GetVoiceBankingLicenceKeyPrefixes(string locale);

		public abstract string GetProductName(string productId);

		public abstract Licence GetGrid3Licence();

		public abstract Licence GetLicence(string productId);

		/// <summary>
		/// Lazily yields, in this order: product licences, then symbol libraries that need a
		/// licence sorted by translated name, then voices that need a licence sorted by name (only
		/// when includeVoices is true), then grid set licences. Each service is resolved only when
		/// enumeration reaches its part. Each item reads its licence through a delegate, so it
		/// reports the state at the moment it is asked.
		/// </summary>
		public IEnumerable<LicenceItem> GetLicences(IEnumerable<string> installedProducts = null, bool includeVoices = true)
		{
			foreach (LicenceItem licence in GetGrid3Licences())
				yield return licence;

			var symbolLibraryService = SyreVan.Services.ServiceContainer.GlobalInstance.GetService<ISymbolLibraryService>();

			foreach (var library in symbolLibraryService.GetLibraryIds().Select(l => symbolLibraryService.GetLibrary(l)).Where(l => l.Licence.LicenceState != LicenceStates.NotRequired).OrderBy(l => GetLibraryName(l.LibraryID)))
			{
				yield return new LicenceItem(library.LicenceKey, GetLibraryName(library.LibraryID), String.Empty, LicenceType.SymbolLibrary,
					() => library.Licence);
			}

			if (includeVoices)
			{
				var speechService = SyreVan.Services.ServiceContainer.GlobalInstance.GetService<ISpeechService>();

				foreach (var voice in speechService.Voices.Where(v => v.Licence.LicenceState != LicenceStates.NotRequired).OrderBy(v => v.Name))
				{
					yield return new LicenceItem(voice.ProductKey, voice.Name, VoiceResultViewModel.GetVoiceDescription(voice, voice.Language), LicenceType.Voice,
						() => voice.Licence);
				}
			}

			foreach (LicenceItem licence in GetGridSetLicences(installedProducts))
				yield return licence;
		}

		public abstract Dictionary<string, ProductPurchase[]> GetLicenceKeyPrefixes(string[] productIds);
		public abstract bool UnlockLicence(string licenceCode, string unlockCode, string markerFile = null);
		public abstract void EnsureProductInstalled(string productId);
		public abstract int ActivateComputer(string key, string markerFile = null, string productCode = null);
		public abstract Task<string> TransferLicencesAsync(UserViewModel user, OnlineGridsClient client);
		public abstract Task RefreshPlugInSet();
		public abstract bool ShowSymbolLicenceMessage(ISymbol symbol);
		public abstract bool ReturnNetworkLicenses(bool force);
		public abstract bool RenewNetworkLicenses();
		public abstract string ComputerCode { get; }

		public static string GetLibraryName(string id)
		{
			// Uses the six characters after the first, lowercased, as the translation key; for
			// example, the id '_ABCDEFG' looks up 'abcdef'. An id shorter than seven characters
			// throws ArgumentOutOfRangeException.
			return StringTranslator.T(id.Substring(1, 6).ToLower(), "Symbol Libraries");
		}

		// Note that VoiceBankLicences are per language(which also includes regional language variants like U.S. English)
		private readonly Dictionary<string, Licence> _voiceBankLicences = new Dictionary<string, Licence>();
		/// <summary>
		/// A locale counts as licensed if the licence for any of its key prefixes is Licenced;
		/// otherwise it needs a trial. The result is cached until RaiseLicenceChanged clears it.
		/// </summary>
		public Licence GetVoiceBankingLicence(string locale)
		{
			Licence licence;
			if (_voiceBankLicences.TryGetValue(locale, out licence))
				return licence;

			licence = new Licence(GetVoiceBankingLicenceKeyPrefixes(locale).Any(l => GetLicence(l).LicenceState == LicenceStates.Licenced) ? LicenceStates.Licenced : LicenceStates.NeedsTrial);
			_voiceBankLicences[locale] = licence;
			return licence;
		}
		
		/// <summary>
		/// Subclasses override this to report products covered by the main licence. By default,
		/// none are.
		/// </summary>
		public virtual bool ProductLicenceIncludedWithGrid3Licence(string productKey)
		{
			return false;
		}
	}
}
