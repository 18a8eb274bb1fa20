namespace SyreVan.Collections.Generic
{
    /// <summary>A view model that stands for one model item of a synchronised collection.</summary>
    public interface ISynchronisingViewModel<out T>
    {
        T Model { get; }
    }
}
