namespace SyreVan.Text.ObjectModel.Controller
{
    public enum Direction
    {
        Forwards,
        Backwards
    }
}
