/*
 * Describes the whiteboard pen colour command, whose one shared instance carries a single enum
 * parameter holding the chosen colour, with Black as its default. Callers store a choice with
 * SetPenColour and read it back with GetPenColour. GetJavaScriptCommand turns the stored value
 * into the script call that the whiteboard page runs. ColourQueryKey holds the same text as the
 * colour entry in WhiteboardLiveCellInfo's query parameters.
 */
using System.Collections.Generic;

using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.OfflineWebBrowser.Whiteboard.CommandDefinitions
{
	/// <summary>
	/// <c>OfflineWebBrowser.Colour</c> command
	/// </summary>
	public class WhiteboardPenColourCommandDefinition : CommandDefinition
	{
		private static WhiteboardPenColourCommandDefinition _instance;
		/// <summary>
		/// Key under which ParameterDefinitions declares the colour and under which GetPenColour
		/// and SetPenColour read and write it; all three depend on this one text.
		/// </summary>
		private const string ColourParameterKey = "colour";
		/// <summary>
		/// Same text as the penColor entry in WhiteboardLiveCellInfo.QueryParameters.
		/// </summary>
		public const string ColourQueryKey = "penColor";

		public static WhiteboardPenColourCommandDefinition Instance
		{
			get { return _instance ?? (_instance = new WhiteboardPenColourCommandDefinition()); }
		}

		public override CommandRequirement Requirement
		{
			get { return CommandRequirement.NonComputerControlGrid; }
		}

		public override string ID
		{
			get { return "OfflineWebBrowser.Colour"; }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Whiteboard; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T("Set pen colour", "General"); }
		}

		public override string DisplayShortDescription
		{
			get { return StringTranslator.T("Set the colour of the whiteboard pen.", "General"); }
		}

		public override string DisplayDescription
		{
			get { return DisplayShortDescription; }
		}

		public static string GetJavaScriptCommand(ParameterDictionary parameters)
		{
			// The enum is formatted by its member name, so Black gives
			// GridCommands.Whiteboard.Home.SetPenColorBlack(); renaming a member changes which
			// script function is called.
			return string.Format("GridCommands.Whiteboard.Home.SetPenColor{0}()", GetPenColour(parameters));
		}

		/// <summary>
		/// Gets the colour mode setting
		/// </summary>
		public static WhiteboardPenColour GetPenColour(ParameterDictionary parameters)
		{
			// Unboxes the stored value, and the cast fails if that value is null or is not a
			// WhiteboardPenColour.
			return (WhiteboardPenColour)parameters[ColourParameterKey].Value;
		}

		/// <summary>
		/// Sets the colour mode setting
		/// </summary>
		public static void SetPenColour(ParameterDictionary parameters, WhiteboardPenColour value)
		{
			parameters[ColourParameterKey].Value = value;
		}

		public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
		{
			get
			{
				// Declares the only parameter, with Black given as its default value.
				yield return new EnumParameterDefinition<WhiteboardPenColour>(ColourParameterKey, WhiteboardPenColour.Black);
			}
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return @"accessible apps\wb_setcolour.emf";
			// Returns two symbol paths in this order, the same for every language.
			yield return @"accessible apps\wb_colour_dot.emf";
		}

		public override bool IsValidAutoRepeatCommand
		{
			get { return true; }
		}

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			// Has to be non-blocking, and specifically NOT blocking, as the command is blocking in
			// the HTML/JavaScript code, and a normal blocking command execution here would hang Grid 3's
			// command execution engine.
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}

		private WhiteboardPenColourCommandDefinition()
		{
		}
	}
}
