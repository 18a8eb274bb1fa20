/*
 * Declares the plug-in with ID "Clock". It maps each clock live cell info to a factory that builds
 * the cell's view model, attaches the command handler and creates a fresh ClockPlugIn for each
 * grid viewer. The live cell registrations and the handler are set up once, in the constructor.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Clock;
using SyreVan.Grids.Storage.PlugIns.Clock.LiveCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Clock
{
    public class ClockPlugInDefinition : PlugInDefinitionBase<ClockPlugIn>
    {
        public ClockPlugInDefinition()
        {
            // register your PlugIn capabilities
            RegisterLiveCell(DigitalClockLiveCellInfo.Instance, DigitalClockContentViewModel.Create);
            // The analogue factory already has the (plugIn, parameters) shape, so it is registered
            // directly, like the digital one.
            RegisterLiveCell(AnalogueClockLiveCellInfo.Instance, AnalogueClockImageContentViewModel.Create);
            // The six date cells share one factory and differ only by the DateFormatType passed
            // in; the plug-in argument is not passed on.
            RegisterLiveCell(FullDateLiveCellInfo.Instance, (plugIn, parameters) => DateTimeContentViewModel.Create(parameters, DateFormatType.FullDate));
            RegisterLiveCell(ShortDateLiveCellInfo.Instance, (plugIn, parameters) => DateTimeContentViewModel.Create(parameters, DateFormatType.ShortDate));
            RegisterLiveCell(DayOfWeekLiveCellInfo.Instance, (plugIn, parameters) => DateTimeContentViewModel.Create(parameters, DateFormatType.DayOfWeek));
            RegisterLiveCell(DayOfMonthLiveCellInfo.Instance, (plugIn, parameters) => DateTimeContentViewModel.Create(parameters, DateFormatType.DayOfMonth));
            RegisterLiveCell(MonthLiveCellInfo.Instance, (plugIn, parameters) => DateTimeContentViewModel.Create(parameters, DateFormatType.Month));
            RegisterLiveCell(YearLiveCellInfo.Instance, (plugIn, parameters) => DateTimeContentViewModel.Create(parameters, DateFormatType.Year));

            // The handler is built with this definition.
            CommandHandler = new ClockCommandHandler(this);
        }

        public override string ID
        {
            get { return "Clock"; }
        }

        public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
        {
            // Each call returns a new instance bound to the given viewer.
            return new ClockPlugIn(this, gridViewer);
        }
    }
}
