using System.Windows.Input;

namespace SyreVan.Grids.Grid3.Framework.UI.Commands;

/// <summary>
/// Defines a command that can be previewed before execution
/// </summary>
public interface IPreviewCommand : ICommand
{
    /// <summary>
    /// Shows a preview of the command at the given location
    /// </summary>
    void Preview(object parameter);

    /// <summary>
    /// Cleans up the preview
    /// </summary>
    void CancelPreview();
}
