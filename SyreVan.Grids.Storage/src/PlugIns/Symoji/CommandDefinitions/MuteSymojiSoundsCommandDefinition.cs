/*
 * Describes the toggle command that mutes Symoji animation sounds, as one shared
 * ToggleCommandDefinition. Besides the ID, category and translated texts, it supplies the toggle's
 * on and off labels and the text for its indicator, all translated in the Symoji context. It is
 * limited to grids that are not computer control grids, uses a blocking execution type and reports
 * a sort index of 3. Its ID text, Symoji.Mute, is also the sub type of the mute live cell, which
 * lists this command as its only one.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Symoji.CommandDefinitions
{
    /// <summary>
    /// Mutes the Symoji animation sounds.
    /// </summary>
    public class MuteSymojiSoundsCommandDefinition : ToggleCommandDefinition
    {
        /// <summary>
        /// Null until Instance is first read; later reads return the object stored here.
        /// </summary>
        private static MuteSymojiSoundsCommandDefinition _instance;

        /// <summary>
        /// Gets the singleton.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static MuteSymojiSoundsCommandDefinition Instance => _instance ?? (_instance = new MuteSymojiSoundsCommandDefinition());

        /// <summary>
        /// Private, so callers must go through Instance and share one object.
        /// </summary>
        private MuteSymojiSoundsCommandDefinition()
        {
        }

        #region ID
        /// <see cref="CommandDefinition.ID"/>
        public override string ID => "Symoji.Mute";

        /// <see cref="CommandDefinition.Requirement"/>
        public override CommandRequirement Requirement => CommandRequirement.NonComputerControlGrid;
        #endregion

        #region Description
        /// <see cref="CommandDefinition.Category"/>
        public override CommandCategory Category => CommandCategories.Symoji;

        /// <see cref="CommandDefinition.DisplayName"/>
        public override string DisplayName => StringTranslator.T("Mute", "Symoji");

        /// <see cref="CommandDefinition.DisplayShortDescription"/>
        public override string DisplayShortDescription => DisplayDescription;

        /// <see cref="CommandDefinition.DisplayDescription"/>
        public override string DisplayDescription => StringTranslator.T("Mute symoji sounds.", "Symoji");

        /// <see cref="ToggleCommandDefinition.DisplayIndicatorDescription"/>
        public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when muted.", "Symoji");

        /// <see cref="ToggleCommandDefinition.OnOptionText"/>
        public override string OnOptionText => StringTranslator.T("Mute on", "Symoji");

        /// <see cref="ToggleCommandDefinition.OffOptionText"/>
        public override string OffOptionText => StringTranslator.T("Mute off", "Symoji");
        #endregion

        #region Symbols
        /// <see cref="CommandDefinition.GetSymbolReferences"/>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Same file for every language; the mute live cell uses it as its image too, there
            // with a [GRID3X] prefix.
            yield return "speaker_mute.wmf";
        }
        #endregion

        #region Type


        /// <see cref="CommandDefinition.GetExecutionType"/>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // The Beep, Symoji action and timer commands in this document return the non-blocking
            // variant; this one returns the blocking variant, whatever the parameters.
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        /// <see cref="CommandDefinition.SortIndex"/>
        public override int SortIndex => 3;
        #endregion
    }
}
