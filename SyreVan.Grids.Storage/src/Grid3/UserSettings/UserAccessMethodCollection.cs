/*
 * An observable list of access methods that allows at most one method of each type and never a
 * GridPadButtons method. Adds and inserts go through InsertItem, which throws if that rule would
 * be broken.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid3.UserSettings
{
    public class UserAccessMethodCollection : ObservableCollection<UserAccessMethod>, IStorageSerializable
    {
        public XElement OriginalElement { get; set; }

        public bool CanAddAccessMethod(UserAccessMethodType type)
        {
            if (type == UserAccessMethodType.GridPadButtons)
                return false;
            return this.All(x => x.Type != type);
        }

        protected override void InsertItem(int index, UserAccessMethod item)
        {
            ValidateItem(item);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, UserAccessMethod item)
        {
            // Replacing an item with one of the same type skips the check, which would otherwise
            // fail because of the item being replaced. Replacing Touch with Pointer throws if a
            // Pointer is already present.
            if (this[index].Type != item.Type)
                ValidateItem(item);
            base.SetItem(index, item);
        }

        void ValidateItem(UserAccessMethod item)
        {
            if (!CanAddAccessMethod(item.Type))
            {
                throw new Exception("Can only have one instance of each access method type");
            }
        }
    }
}
