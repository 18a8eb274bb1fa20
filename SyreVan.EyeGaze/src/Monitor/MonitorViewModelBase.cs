/*
 * Base view model for eye gaze monitors. It debounces the eyes-found flag so brief losses do not
 * flicker, and derives the warning text from it.
 */
namespace SyreVan.EyeGaze.Monitor
{
    using System;
    using ComponentModel;
    using Device;
    using static SyreVan.Translation.StringTranslator;

    public abstract class MonitorViewModelBase : ViewModelBase
   {
      private readonly IEyeGazeMonitor _eyeGazeMonitor;
      private bool _usePositioningGuideStyle;
      private DateTime _timeStamp;
      private bool _eyesFound;

      public MonitorViewModelBase(IEyeGazeMonitor eyeGazeMonitor, bool usePositioningGuideStyle)
      {
         _eyeGazeMonitor = eyeGazeMonitor;
         _usePositioningGuideStyle = usePositioningGuideStyle;
      }

      public abstract EyeGazeMonitorType MonitorType { get; }
      public virtual double? DistanceRatio { get; set; }

      public bool UsePositioningGuideStyle
      {
         get => _usePositioningGuideStyle;
         set
         {
            _usePositioningGuideStyle = value;
            NotifyOfPropertyChange();
         }
      }

      public bool EyesFound
      {
         get => _eyesFound;
         set
         {
            // True is always accepted and resets the timestamp, while false is ignored within one
            // second of the last accepted set. Example: true at 0 s, false at 0.4 s is ignored,
            // and false at 1.2 s is accepted. Steady true frames keep postponing false.
            if (value == false && DateTime.Now - _timeStamp < TimeSpan.FromSeconds(1))
            {
               return;
            }

            _timeStamp = DateTime.Now;

            if (_eyesFound != value)
            {
               _eyesFound = value;
               NotifyOfPropertyChange();
            }
         }
      }

      [DependsOn(nameof(EyesFound))]
      public string WarningMessage => _eyeGazeMonitor == null ? T("No camera detected", "User Settings Access Eye Gaze") : GetWarningMessage(EyesFound);

      protected virtual string GetWarningMessage(bool eyesFound) => null;
   }
}
