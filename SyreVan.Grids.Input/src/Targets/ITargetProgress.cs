/*
 * A readable and writable progress value.
 */
namespace SyreVan.Grids.Input.Targets;

public interface ITargetProgress
{
    double Progress { get; set; }
}
