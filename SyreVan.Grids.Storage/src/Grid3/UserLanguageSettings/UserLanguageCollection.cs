/*
 * Observable list that allows at most one entry per Language value. Languages are compared as
 * exact case-sensitive strings, so en-GB and en-gb can coexist.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid3.UserLanguageSettings
{
    public class UserLanguageCollection : ObservableCollection<UserLanguage>, IStorageSerializable
    {
        public XElement OriginalElement { get; set; }

        public bool CanAddLanguage(string language)
        {
            return this.All(x => x.Language != language);
        }

        protected override void InsertItem(int index, UserLanguage item)
        {
            ValidateItem(item);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, UserLanguage item)
        {
            // Replacing an entry with one of the same language skips the check, since the outgoing
            // item would otherwise count as a clash.
            if (this[index].Language != item.Language)
                ValidateItem(item);
            base.SetItem(index, item);
        }

        private void ValidateItem(UserLanguage item)
        {
            if (!CanAddLanguage(item.Language))
            {
                throw new Exception("Can only have one instance of each language");
            }
        }
    }
}
