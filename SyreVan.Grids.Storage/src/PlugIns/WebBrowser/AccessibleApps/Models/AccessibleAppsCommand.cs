using System.Text;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models
{
    public class AccessibleAppsCommand
    {
        public string Id { get; set; }

        private string _description;
        public string Description
        {
            get { return StringTranslator.T(_description, "Web Browser Accessible Websites"); }
            set { _description = value; }
        }

        public CommandType Type;

        public LibrarySymbol Symbol { get; set; }

        /// <summary>
        /// This method will return an ID that is translated.
        /// For Example: string.id = "html5-zoom/zoom-in";
        /// Will Return the translation of each part separated by " - "
        /// (If translations are changes, this will match it)
        /// </summary>
        /// <returns>Will return a translated id</returns>
        public static string GetTranslatedId(string id)
        {
            var translatedId = new StringBuilder();
            if (!string.IsNullOrEmpty(id))
            {
                var splitId = id.Split('/');
                for (int i = 0; i < splitId.Length; i++)
                {
                    translatedId.Append(StringTranslator.T(splitId[i], "Web Browser Accessible Websites"));
                    if (i < splitId.Length - 1)
                    {
                        translatedId.Append(" - ");
                    }
                }
            }

            return translatedId.ToString();
        }
    }
}
