/*
 * Edits the date format type stored in a date command's parameters and shows a live preview of the
 * current time in that format. The preview uses the culture of the current grid set's language
 * when one is set. Otherwise it passes a null provider, which DateTime.ToString treats as the
 * current culture.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.PlugIns.Clock;
using System;
using System.Linq.Expressions;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class DateFormatCommandParametersViewModel : CommandParametersViewModel
    {
        /// <summary>
        /// DependsOn refreshes the preview whenever DateFormatType is notified as changed.
        /// </summary>
        [DependsOn(nameof(DateFormatType))]
        public override string Summary
        {
            get
            {
                string language = GridApp.CurrentGridSet?.Settings.Language;
                var format = language == null ? null : LocaleNotFoundException.GetSafeCultureInfo(language).DateTimeFormat;
                return DateTime.Now.ToString(DateFormat.GetFormat(DateFormatType), format);
            }
        }

        public DateFormatType DateFormatType
        {
            get
            {
                return DateCommandDefinitionBase.GetDateFormatType(Command.Model.Parameters);
            }

            set
            {
                DateCommandDefinitionBase.SetDateFormatType(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(DateFormatType));
            }
        }

        public DateFormatCommandParametersViewModel(CommandViewModel command)
            : base(command)
        {
            // The format picker is added first and the preview text second, so that is their
            // display order.
            AddItem(new DateFormatTypeCommandParameterEditorViewModel(() => DateFormatType));
            AddItem(new TextBlockCommandParameterEditorViewModel(() => Summary));
        }
    }
}
