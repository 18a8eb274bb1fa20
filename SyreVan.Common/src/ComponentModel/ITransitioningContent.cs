namespace SyreVan.ComponentModel
{
    /// <summary>Content that can cancel the animated transition to it.</summary>
    public interface ITransitioningContent
    {
        bool CanAnimateTransition { get; }
    }
}
