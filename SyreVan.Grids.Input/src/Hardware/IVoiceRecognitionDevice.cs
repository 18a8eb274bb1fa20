/*
 * Input device that receives the current targets through UpdateTargets.
 */
using SyreVan.Grids.Input.Targets;

namespace SyreVan.Grids.Input.Hardware;

public interface IVoiceRecognitionDevice : IInputDevice
{
    void UpdateTargets(IEnumerable<ITarget> targets);
}
