using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    /// <summary>
    /// A converter that handles "unpin" toggle on a message window with
    /// "Don't show after the message has been clicked or expired."
    /// </summary>
    internal partial class PinCommandConverter : SingleCommandConverter
    {
        public PinCommandConverter() : base("jump.pin", "Jump.ToggleSelfClosing", false)
        {
        }

        protected override IEnumerable<Grid3.Common.Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
        {
            Grid3.Common.Command command = base.OnConvert(g2Command, context).Single();
            ToggleCommandDefinition.SetToggleActionType(command.Parameters, ToggleAction.Off);
            yield return command;
        }
    }
}
