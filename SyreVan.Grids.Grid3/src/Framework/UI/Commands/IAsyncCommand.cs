using System.Threading.Tasks;
using System.Windows.Input;

namespace SyreVan.Grids.Grid3.Framework.UI.Commands;

/// <summary>
/// Interface for asynchronous commands
/// </summary>
public interface IAsyncCommand : ICommand
{
    /// <summary>
    /// Executes the command Asynchronously
    /// </summary>
    /// <param name="parameter"></param>
    Task ExecuteAsync(object parameter);
}
