using SyreVan.Grids.Grid3.Framework.ComponentModel;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings.Framework;
using SyreVan.Common;
using SyreVan.Services;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services
{
    public struct Notification
    {
        public string Description;
        public string AudioDescription;
        public UserLanguage Language;
        public ISymbol Symbol;
        public Color Color;

        public bool IsDuplicate(Notification n)
        {
            return Description == n.Description && Symbol.ContentEquals(n.Symbol) && Color == n.Color;
        }

        /// <summary>
        /// Wraps arguments into Notification object.
        /// Enqueues notification to be displayed.
        /// </summary>
        /// <param name="text">Non-localized text to display in notification bubble</param>
        /// <param name="symbol">Symbol to display in notification bubble</param>
        /// <param name="color">Color to display in notification bubble</param>
        /// <param name="language">Language used for localization</param>
        /// <param name="audioText">Spoken when notification is displayed</param>
        public static void Enqueue(string text, ISymbol symbol, Color color, UserLanguage language = null, string audioText = null)
        {
            ServiceContainer.GlobalInstance.GetService<INotificationService>().Enqueue(new Notification
            {
                Description = text,
                AudioDescription = audioText,
                Language = language,
                Symbol = symbol,
                Color = color
            });
        }
    }
}
