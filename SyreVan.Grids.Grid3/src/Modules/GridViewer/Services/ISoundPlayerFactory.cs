/*
 * Calling Create() with no arguments binds to the device-list overload, because the other overload
 * requires a feedback type.
 */
using System.Collections.ObjectModel;
using SyreVan.Grids.Input.AuditoryFeedback;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.Services
{
  public interface ISoundPlayerFactory
  {
    ISoundPlayer Create(Collection<string> deviceList = null);
    ISoundPlayer Create(AuditoryFeedbackType feedbackType, int numberOfLoops = 0);
  }
}
