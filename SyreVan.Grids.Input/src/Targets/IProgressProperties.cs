/*
 * A progress value plus the style, direction and colour used to draw it, with property change
 * notification.
 */
using System.ComponentModel;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Common;

namespace SyreVan.Grids.Input.Targets;

public interface IProgressProperties : ITargetProgress, INotifyPropertyChanged
{
    CountdownIndicatorStyle ProgressStyle { get; set; }
    ProgressDirection ProgressDirection { get; set; }
    Color ProgressColour { get; set; }
}
