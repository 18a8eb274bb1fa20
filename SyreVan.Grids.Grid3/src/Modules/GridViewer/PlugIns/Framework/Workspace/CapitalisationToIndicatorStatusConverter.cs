/*
 * Translates between the three capitalisation modes and the indicator statuses used for shift and
 * caps lock. Capital pairs with Capital, Lower with Off, and Upper with CapsLock.
 */
using System;
using SyreVan.Text.TextProcessing.Predictor;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace
{
    public static class CapitalisationToIndicatorStatusConverter
    {
        public static Input.Indicators.IndicatorStatus Convert(Capitalisation capitalisation)
        {
            // Any value outside the three mapped ones throws ArgumentOutOfRangeException, so
            // Convert and ConvertBack are exact inverses on the values they accept.
            switch (capitalisation)
            {
                case Capitalisation.Capital:
                    return Input.Indicators.IndicatorStatus.Capital;
                case Capitalisation.Lower:
                    return Input.Indicators.IndicatorStatus.Off;
                case Capitalisation.Upper:
                    return Input.Indicators.IndicatorStatus.CapsLock;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public static Capitalisation ConvertBack(Input.Indicators.IndicatorStatus indicatorStatus)
        {
            switch (indicatorStatus)
            {
                case Input.Indicators.IndicatorStatus.Off:
                    return Capitalisation.Lower;
                case Input.Indicators.IndicatorStatus.Capital:
                    return Capitalisation.Capital;
                case Input.Indicators.IndicatorStatus.CapsLock:
                    return Capitalisation.Upper;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
