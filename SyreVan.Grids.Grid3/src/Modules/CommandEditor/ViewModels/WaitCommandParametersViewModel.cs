/*
 * Edits a wait command's pause length and whether it may be interrupted, both stored in
 * Command.Model.Parameters through WaitCommandDefinition. The summary text is derived from the
 * wait time, and the constructor builds a slider and a checkbox for the two values.
 */
using System;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.PlugIns.Miscellaneous;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class WaitCommandParametersViewModel : CommandParametersViewModel
    {
        [DependsOn(nameof(WaitTime))]
        public override string Summary
        { 
            get
            {
                // Compares with a 0.0001-second tolerance, so a time stored as 1.00005 s still
                // picks the singular text, while 2.5 s takes the other template with 2.5 filled
                // in.
                if (Math.Abs(WaitTime.TotalSeconds - 1) <= 0.0001)
                {
                    return string.Format(StringTranslator.T("Wait for 1 second", "Grid Editor"), WaitTime.TotalSeconds);
                }
                else
                {
                    return string.Format(StringTranslator.T("Wait for {0} second", "Grid Editor"), WaitTime.TotalSeconds);
                }
            }
        }

        public TimeSpan WaitTime
        {
            get { return WaitCommandDefinition.GetWaitTime(Command.Model.Parameters); }
            set
            {
                WaitCommandDefinition.SetWaitTime(Command.Model.Parameters, value);
                NotifyOfPropertyChange(() => WaitTime);
            }
        }

        public bool Cancellable
        {
            get
            {
                return WaitCommandDefinition.GetCancellable(Command.Model.Parameters);
            }
            set
            {
                WaitCommandDefinition.SetCancellable(Command.Model.Parameters, value);
                NotifyOfPropertyChange(() => Cancellable);
            }
        }

        public WaitCommandParametersViewModel(CommandViewModel command)
            : base(command)
        {
            // Picks the slider label format by platform: Pocket gets the short form and every
            // other platform the longer one, and both print the seconds with one decimal.
            var perspectives = new
            {
                Default = StringTranslator.T("{0:0.0}-second gap before continuing:", "Miscellaneous"),
                Mobile = StringTranslator.T("{0:0.0}-second gap", "Miscellaneous")
            };
            var defaultPerspective = PlatformUtility.PlatformType == PlatformType.Pocket
                    ? perspectives.Mobile
                    : perspectives.Default;

            AddItem(new TimeSliderCommandParameterEditorViewModel(() => WaitTime,
                TimeSpan.FromMilliseconds(100),
                TimeSpan.FromSeconds(30),
                defaultPerspective));

            // The checkbox label is set on the item that AddItem returns rather than passed as an
            // argument.
            AddItem(new CheckBoxCommandParameterEditorViewModel(() => Cancellable), 1)
                .Label = StringTranslator.T("Allow interruption", "Speech");
        }
    }
}
