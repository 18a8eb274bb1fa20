/*
 * Wraps a notification key as a search-result row whose caption and image depend only on the
 * notification's type and key, and supplies the label for the row's action button. The constructor
 * computes the caption and image through static helpers before the base class is built, so the
 * row's appearance is fixed at creation. ActionText and GetImage both switch on the same Type, and
 * any type neither of them lists gets null. Images come either from library symbol paths or from
 * the icon loader resolved from the global service container.
 */
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Symbols;
using SyreVan.Grids.Grid3.Framework.Services;
using SyreVan.Grids.Storage;
using SyreVan.Translation;
using System;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.Windows.Notifications.ViewModels;

public class NotificationSearchResultViewModel : SearchResultViewModel<NotificationKey>
{
	/// <summary>
	/// The caption built in the constructor is still handed to the base, but this result reports
	/// that it should not be displayed.
	/// </summary>
	public override bool ShowCaption => false;

	/// <summary>
	/// forTitleBar only changes the image for launch warnings and the sync group, where it picks
	/// the generic warning symbol over the branded icon.
	/// </summary>
	public NotificationSearchResultViewModel(NotificationKey notification, bool forTitleBar) : base(GetCaption(notification), GetImage(notification, forTitleBar), notification)
	{
	}

	public string ActionText
	{
		get
		{
			// Several types share one label, for example all three account-related types give
			// "Settings"; a type not listed here gets no label (null).
			return base.Model.Type switch
			{
				NotificationType.LaunchWarning => T("Settings"), 
				NotificationType.IncorrectUserEmailAddress => T("Settings"), 
				NotificationType.UpdateMissing => T("Settings"), 
				NotificationType.ReceivedReport => T("View reports"), 
				NotificationType.UpdateAvailable => T("Install"), 
				NotificationType.SyncExclusion => T("Retry"), 
				NotificationType.FailedSync => T("Retry"), 
				NotificationType.DropboxConflict => T("Resolve"), 
				NotificationType.ReceivedAnalysis => T("View analysis"), 
				NotificationType.RemoteSessionInProgress => T("End"), 
				NotificationType.FirmwareUpdateAvailable => T("Install"), 
				NotificationType.FirmwareUpdateFailed => T("Install"), 
				NotificationType.MeterVaultIsNotActive => T("Resolve"),
				NotificationType.PrivacyPolicyUpdated => T("Read"), 
				_ => null, 
			};
		}
	}

	/// <summary>
	/// Uses the "Notifications Window" context, so the same English text can be translated
	/// differently in other windows.
	/// </summary>
	private static string T(string text)
	{
		return StringTranslator.T(text, "Notifications Window");
	}

	private static string GetCaption(NotificationKey notification)
	{
		// The type's translated display name and the notification's Key are both passed to the
		// plural helper.
		return StringTranslator.GetPlural(EnumTranslator.GetTranslation<NotificationType>(notification.Type, null), notification.Key);
	}

	public static ISymbol GetImage(NotificationKey notification, bool forTitleBar)
	{

        // Firmware types take their symbol from the key itself and give null when the key does not
        // implement IFirmwareUpdate; ReceivedAnalysis reuses the shared UserViewModel.LargeSymbol
        // rather than a new symbol.
        return notification.Type switch
        {
            NotificationType.LaunchWarning
            => forTitleBar
                ? new LibrarySymbol("[GRID3X]warning.wmf")
                : LoadIconSymbol(IconName.Lorladex),

            NotificationType.IncorrectUserEmailAddress
            or NotificationType.UpdateMissing
            => new LibrarySymbol("[GRID3X]mail.wmf"),

            NotificationType.ReceivedReport
            or NotificationType.PrivacyPolicyUpdated
            => new LibrarySymbol("[GRID3X]warning.wmf"),

            NotificationType.UpdateAvailable
            => new LibrarySymbol("[GRID3X]refresh.wmf"),

            NotificationType.FirmwareUpdateAvailable
            or NotificationType.FirmwareUpdateFailed
                => (notification.Key as IFirmwareUpdate)?.NotificationSymbol,

            NotificationType.SyncExclusion or
                NotificationType.FailedSync or
                NotificationType.DropboxConflict
            => forTitleBar
                ? new LibrarySymbol("[GRID3X]warning.wmf")
                : LoadIconSymbol(IconName.Dropbox),

            NotificationType.ReceivedAnalysis
            => UserViewModel.LargeSymbol,

            NotificationType.RemoteSessionInProgress
            => LoadIconSymbol(IconName.TeamViewer),

            NotificationType.MeterVaultIsNotActive
            => new LibrarySymbol("[GRID3X]meter_1.wmf"),

            _ => null, };
    }

    private static ISymbol LoadIconSymbol(IconName iconName)
    {
        // The icon loader is looked up from the global container on every call, not cached.
        return ServiceContainer.GlobalInstance.GetService<IIconLoader>().LoadSymbol(iconName);
    }
}
