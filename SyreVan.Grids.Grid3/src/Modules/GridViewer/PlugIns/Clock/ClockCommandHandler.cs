/*
 * Registers two commands that speak the current time or date through the global speech service,
 * using the grid set's locale speech settings. Both run on the calling thread. The time command
 * uses the format string the plug-in cached when it was created. The date command chooses its text
 * from the date format type in the command parameters.
 */
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Clock;
using SyreVan.Services;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Clock
{
    public class ClockCommandHandler : PlugInCommandHandlerBase<ClockPlugInDefinition, ClockPlugIn>
    {
        public ClockCommandHandler(ClockPlugInDefinition plugInDefinition)
            : base(plugInDefinition)
        {
            AddCommandImplementation(SpeakTimeCommandDefinition.Instance, InvokeOn.CallingThread,
                (plugIn, context, parameters) =>
                {
                    var speech = ServiceContainer.GlobalInstance.GetService<ISpeechService>();
                    // ToString(string) without a provider formats with the current thread culture,
                    // while the date command below passes the grid set culture explicitly.
                    speech.Speak(DateTime.Now.ToString(plugIn.DateTimeFormat), context.GridViewer.GridSet.Locale.Settings);
                });
            AddCommandImplementation(SpeakDateCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
                {
                    var dateFormat = DateCommandDefinitionBase.GetDateFormatType(parameters);
                    // Day of month is spoken as a number with an empty suffix rather than through
                    // a date pattern, for example the 3rd gives the formatted number for 3; every
                    // other type goes through the pattern from DateFormat.GetFormat.
                    var dateTimeString = dateFormat == DateFormatType.DayOfMonth
                        ? DateTime.Now.Day.GetFormattedNumberString(string.Empty)
                        : DateTime.Now.ToString(DateFormat.GetFormat(dateFormat), context.GridViewer.GridSet.CultureInfo.DateTimeFormat);
                    var speech = ServiceContainer.GlobalInstance.GetService<ISpeechService>();
                    speech.Speak(dateTimeString, context.GridViewer.GridSet.Locale.Settings);
                });
        }
    }
}
