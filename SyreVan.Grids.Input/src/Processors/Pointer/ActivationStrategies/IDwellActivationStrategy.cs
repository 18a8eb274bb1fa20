/*
 * Screen activation strategy for dwell that can be switched on or off.
 */
namespace SyreVan.Grids.Input.Processors.Pointer.ActivationStrategies;

public interface IDwellActivationStrategy : IScreenActivationStrategy
{
    bool IsEnabled { get; set; }
}
