/*
 * A disposable connector whose work can be stopped through Cancel.
 */
namespace SyreVan.Grids.Input.Connectors;

public interface IConnector : IDisposable
{
    void Cancel();
}
