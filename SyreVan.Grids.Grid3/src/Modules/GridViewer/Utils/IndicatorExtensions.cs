/*
 * Derives indicator display values for grid cells. GetIndicatorColour picks the colour of a cell's
 * indicator from the cell's style colours and whether the cell is locked. The two
 * ToIndicatorStateKey overloads turn an indicator command definition, or a whole command, into the
 * key that identifies its indicator state. The Command overload matches on the definition's type
 * and hands the parameter that identifies the item to the matching plug-in's key factory. It falls
 * back to a generic key for any other indicator definition, and to null for everything else.
 */
using SyreVan.Common;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Email;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MessageBanking;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.Prediction;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.Utils
{
    public static class IndicatorExtensions
    {
        /// <summary>
        /// A rest indicator always uses the cinnabar command colour and depends only on the lock
        /// state. Any other indicator keeps the background's hue and saturation, and gets a
        /// lightness placed inside the widest lightness gap around the background and text colours.
        /// </summary>
        public static Color GetIndicatorColour(this CellContentViewModel content, bool isLocked, bool isRestIndicator)
        {
            var bkg = content.StyleContent.BackgroundColor;

            if (isRestIndicator)
            {
                const double saturationFromLockStateFactor = 0.5;
                // change cinnabar indicator saturation based on lock status
                var restIndicatorFromLockStateFactor = isLocked ? 1.0 : saturationFromLockStateFactor;           
                var restIndicatorColor = CommandColors.Cinnabar;
                double restIndicatorHue, restIndicatorSaturation, restIndicatorLum;
                // The colour goes to HSL and back, so only its saturation changes while its hue
                // and lightness stay as they were.
                Color.RGBtoHSL(restIndicatorColor.R, restIndicatorColor.G, restIndicatorColor.B, out restIndicatorHue, out restIndicatorSaturation, out restIndicatorLum);
                restIndicatorSaturation *= restIndicatorFromLockStateFactor;
                restIndicatorColor = Color.FromHSL(restIndicatorHue, restIndicatorSaturation, restIndicatorLum);
                return restIndicatorColor;
            }
            else
            {
                // The factor is the fraction of the chosen gap: 1/3 when locked and 2/3 when
                // unlocked.
                var lightnessFactor = ((isLocked) ? 1 : 2) / 3.0;
                var txt = content.StyleContent.FontColor;
                double hue, saturation, lightness;
                // The result takes the background's hue and saturation. From the text colour only
                // the lightness is used.
                Color.RGBtoHSL(bkg.R, bkg.G, bkg.B, out hue, out saturation, out lightness);
                double txthue, txtsaturation, txtlightness;
                Color.RGBtoHSL(txt.R, txt.G, txt.B, out txthue, out txtsaturation, out txtlightness);

                double min, max;
                // Equal lightnesses go to the else branch, where min equals max and the middle gap
                // is zero.
                if (lightness > txtlightness)
                {
                    min = txtlightness;
                    max = lightness;
                }
                else
                {
                    min = lightness;
                    max = txtlightness;
                    // Flipping the factor keeps it measured from the text side. In the middle gap
                    // a locked indicator always sits a third of the way from the text lightness to
                    // the background lightness, and an unlocked one two thirds of the way.
                    lightnessFactor = 1 - lightnessFactor;
                }
                
                // The lightness scale has three gaps: below min (its size is min itself), between
                // min and max, and above max.
                var lightDelta = min;
                var ld = max - min;
                var rd = 1 - max;
                // The widest gap wins; a tie goes to the middle or upper gap. Example: background
                // 0.9, text 0.1, locked gives gaps of 0.1, 0.8 and 0.1, so the middle gap wins and
                // the lightness is 0.1 + 0.8 / 3 ≈ 0.367.
                var lightness_indicator =
                    lightDelta > ld && lightDelta > rd ? lightDelta * lightnessFactor :
                    ld > rd ? min + ld * lightnessFactor :
                    max + rd * lightnessFactor;

                return Color.FromHSL(hue, saturation, lightness_indicator);
            }
        }        

        public static IIndicatorStateKey ToIndicatorStateKey(this IndicatorCommandDefinition commandDefinition)
        {
            return new CommandDefinitionIndicatorStateKey(commandDefinition);
        }        

        /// <summary>
        /// The cases are tried in order. A listed definition type that is also an
        /// IndicatorCommandDefinition therefore gets its plug-in's key, not the generic key.
        /// </summary>
        public static IndicatorStateKey ToIndicatorStateKey(this Command command)
        {
            switch (command.CommandDefinition)
            {
                case ToggleContactCommandDefinition _:                    
                    // Each plug-in case reads the single parameter that names its item (contact,
                    // accessory, category, window, text or word list) from the command's
                    // parameters.
                    return EmailPlugIn.CreateIndicatorStateKey(ToggleContactCommandDefinition.GetContactAddress(command.Parameters));

                case ContactAutoContentCommandDefinition _:                    
                    return ContactsPlugIn.CreateIndicatorStateKey(ContactAutoContentCommandDefinition.GetContactId(command.Parameters));

                case SelectAccessoryAutoContentCommandDefinition _:                    
                    return EnvironmentControlPlugIn.CreateIndicatorStateKey(SelectAccessoryAutoContentCommandDefinition.GetAccessory(command.Parameters));

                case MessageBankingAutoContentCommandDefinition _:                    
                    return MessageBankingPlugIn.CreateIndicatorKey(MessageBankingAutoContentCommandDefinition.GetCategory(command.Parameters));

                case WindowAutoContentCommandDefinition _:
                    return ComputerControlPlugIn.CreateIndicatorStateKey(WindowAutoContentCommandDefinition.GetWindowHandle(command.Parameters));

                case InsertAutoContentCommandDefinition _:
                    return PredictionPlugIn.CreateIndicatorStateKey(GrammarCommandDefinition.GetText(command.Parameters));

                case AddToWordListToggleCommandDefinition _:
                    // The word-list toggles take no parameter, so each kind of toggle has one
                    // shared key.
                    return WordListAutoContentSource.CreateToggleInsertIndicatorStateKey();

                case DeleteWordListItemToggleCommandDefinition _:
                    return WordListAutoContentSource.CreateToggleDeleteIndicatorStateKey();

                case ChangeWordListCommandDefinition _:
                    return PredictionPlugIn.CreateChangeWordListIndicatorStateKey(ChangeWordListCommandDefinition.GetWordList(command.Parameters));

                case RevertToGridWordListCommandDefinition _:
                    return PredictionPlugIn.CreateRevertWordListIndicatorStateKey(IndicatorCommandDefinition.GetIndicatorEnabled(command.Parameters));

                // Catches every other indicator definition. It builds the same key as the
                // IndicatorCommandDefinition overload.
                case IndicatorCommandDefinition def:
                    return new CommandDefinitionIndicatorStateKey(def);

                // Returns null for commands that have no indicator state, so callers must handle
                // null.
                default:
                    return null;                                       
            }
        }
    }
}
