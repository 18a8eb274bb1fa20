/*
 * Disposable processor that holds a highlighter and a replaceable collection of targets.
 */
using SyreVan.Grids.Input.Targets;

namespace SyreVan.Grids.Input.Processors;

public interface IInputProcessor : IDisposable
{
    Highlighter Highlighter { get; }
    TargetCollection Targets { get; set; }
}
