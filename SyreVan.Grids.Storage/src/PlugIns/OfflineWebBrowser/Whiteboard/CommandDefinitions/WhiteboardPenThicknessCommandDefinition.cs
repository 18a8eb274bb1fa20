/*
 * Defines the three whiteboard pen sizes and the command that sets one of them. One shared
 * instance carries a single enum parameter, with Thin as its default. SetPenThickness stores a
 * size, GetPenThickness reads it back, and GetJavaScriptCommand builds the size's name into the
 * script call that the whiteboard page runs. PenThicknessQueryKey holds the same text as the width
 * entry in WhiteboardLiveCellInfo's query parameters.
 */
using System.Collections.Generic;

using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.OfflineWebBrowser.Whiteboard.CommandDefinitions
{
	/// <summary>
	/// Sizes offered by the thickness command; each member's name becomes part of the script
	/// function name built in GetJavaScriptCommand.
	/// </summary>
	public enum WhiteboardPenThickness
    {
        Thin,
        Medium,
        Bold
	}

	/// <summary>
	/// <c>OfflineWebBrowser.Thickness</c> command
	/// </summary>
	public class WhiteboardPenThicknessCommandDefinition : CommandDefinition
	{
		private static WhiteboardPenThicknessCommandDefinition _instance;
		/// <summary>
		/// Key under which ParameterDefinitions declares the size and under which the getter and
		/// setter read and write it; all three depend on this one text.
		/// </summary>
		private const string PenThicknessParameterKey = "penthick";
		/// <summary>
		/// Same text as the penWidth entry in WhiteboardLiveCellInfo.QueryParameters.
		/// </summary>
		public const string PenThicknessQueryKey = "penWidth";

		public static WhiteboardPenThicknessCommandDefinition Instance
		{
			get { return _instance ?? (_instance = new WhiteboardPenThicknessCommandDefinition()); }
		}

		public override CommandRequirement Requirement
		{
			get { return CommandRequirement.NonComputerControlGrid; }
		}

		public override string ID
		{
			get { return "OfflineWebBrowser.Thickness"; }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Whiteboard; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T("Set pen thickness", "General"); }
		}

		public override string DisplayShortDescription
		{
			get { return StringTranslator.T("Set the thickness of the whiteboard pen.", "General"); }
		}

		public override string DisplayDescription
		{
			get { return DisplayShortDescription; }
		}

		public static string GetJavaScriptCommand(ParameterDictionary parameters)
		{
			// Formats the enum by its member name: Medium gives
			// GridCommands.Whiteboard.Home.SetPenSizeMedium(), and Bold gives SetPenSizeBold().
			return string.Format("GridCommands.Whiteboard.Home.SetPenSize{0}()", GetPenThickness(parameters));
		}

		/// <summary>
		/// Gets the pen thickness mode setting
		/// </summary>
		public static WhiteboardPenThickness GetPenThickness(ParameterDictionary parameters)
		{
			// Unboxes the stored value, and the cast fails if that value is null or is not a
			// WhiteboardPenThickness.
			return (WhiteboardPenThickness)parameters[PenThicknessParameterKey].Value;
		}

		/// <summary>
		/// Sets the pen thickness mode setting
		/// </summary>
		public static void SetPenThickness(ParameterDictionary parameters, WhiteboardPenThickness value)
		{
			parameters[PenThicknessParameterKey].Value = value;
		}

		public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
		{
			get
			{
				// Declares the only parameter, with Thin given as its default value.
				yield return new EnumParameterDefinition<WhiteboardPenThickness>(PenThicknessParameterKey, WhiteboardPenThickness.Thin);
			}
		}

		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return @"accessible apps\wb_linethickness.emf";
			yield return @"accessible apps\wb_linethickness_thin.emf";
			yield return @"accessible apps\wb_linethickness_medium.emf";
			// Returns four symbol paths in fixed order for every language: one general path, then
			// one named after each size.
			yield return @"accessible apps\wb_linethickness_bold.emf";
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

		private WhiteboardPenThicknessCommandDefinition()
		{
		}
	}
}
