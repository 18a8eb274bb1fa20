/*
 * Describes the phone loudspeaker toggle command on top of ToggleCommandDefinition. It supplies
 * the ID, translated texts for the on and off options and the indicator, the Phone category, a
 * sort index, a non-blocking execution type and two symbols. The class is marked Obsolete and
 * reports itself as hidden from the command browser, while still keeping a shared Instance for
 * code that refers to it.
 */
using System;
using System.Collections.Generic;

using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone
{
	/// <summary>
	/// <c>Phone.ToggleLoudspeaker</c> command - see base class
	/// </summary>
	[Obsolete("Phone loud speaker is no longer supported")]
	public class ToggleLoudspeakerCommandDefinition : ToggleCommandDefinition
	{
		
		/// <summary>
		/// Backing field for Instance; it stays null until Instance is first read.
		/// </summary>
		private static ToggleLoudspeakerCommandDefinition _instance;

		/// <summary>
		/// False, so the command is hidden from the command browser even though it still has an ID
		/// and texts.
		/// </summary>
		public override bool IsDisplayedInBrowser
		{
			get { return false; }
		}

		public static ToggleLoudspeakerCommandDefinition Instance
		{
			// Created on the first read and reused after that; because the constructor is private,
			// this is the only way to get the command.
			get { return _instance ?? (_instance = new ToggleLoudspeakerCommandDefinition()); }
		}

		public override string ID
		{
			get { return "Phone.ToggleLoudspeaker"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T("Loudspeaker", "Phone"); }
		}

		public override string DisplayShortDescription
		{
			get { return StringTranslator.T("Activate your phone's loudspeaker.", "Phone"); }
		}

		public override string DisplayDescription
		{
			get { return StringTranslator.T("Use the loudspeaker on your phone to hear the other call participant's audio.", "Phone"); }
		}

		public override string DisplayIndicatorDescription
		{
			get { return StringTranslator.T("Change colour when loudspeaker is on.", "Phone"); }
		}

		public override string OnOptionText
		{
			get { return StringTranslator.T("Speaker on", "Phone"); }
		}

		public override string OffOptionText
		{
			get { return StringTranslator.T("Speaker off", "Phone"); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Phone; }
		}

		public override int SortIndex
		{
			// Fixed sort index of 6; PhoneVolumeCommandDefinition uses 7.
			get { return 6; }
		}

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			// Note that this command execution type is used as the default in the Grid 3 command handler,
			// so if changed here it needs to be changed there too.
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "phone_speaker.wmf";
			// Returns two symbol paths in this order, the same for every language.
			yield return "phone_speaker_off.wmf";
		}

		private ToggleLoudspeakerCommandDefinition()
		{
		}
	}
}
