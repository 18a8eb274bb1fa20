namespace SyreVan.Grids.Input.Indicators;

public enum IndicatorStatus { Off, Temporary, Locked, Transmitting, TargetAdd, TargetRemove, Selectable = Temporary, CurrentSelection = Transmitting }
