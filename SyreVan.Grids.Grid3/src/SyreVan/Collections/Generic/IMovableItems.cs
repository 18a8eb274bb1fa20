namespace SyreVan.Collections.Generic
{
    /// <summary>A list that moves an item itself (keeping the item, e.g. its view model, instead of removing and inserting it).</summary>
    public interface IMovableItems
    {
        void Move(int oldIndex, int newIndex);
    }
}
