/*
 * Defines the single and double mouse click commands, which share MouseClickCommandDefinitionBase.
 * The base holds everything they have in common: the button parameter with its getter and setter,
 * the requirement, category, execution type and short description. Each subclass adds only its ID,
 * names, description and symbol list. The button is stored as a MouseButton enum under one key
 * shared by both commands.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
	public class MouseClickCommandDefinition: MouseClickCommandDefinitionBase
	{
		private static MouseClickCommandDefinition _instance;
		public static MouseClickCommandDefinition Instance => _instance ??= new MouseClickCommandDefinition();

		public MouseClickCommandDefinition()
		{
		}

		public override string ID => "ComputerControl.MouseClick";
		public override string DisplayName => "Click".T("Computer Control");
		public override string DisplayDescription => "Immediately click a mouse button.".T("Computer Control Descriptions");

		/// <summary>
		/// Yields six symbols regardless of language: the three button pictures also used by double
		/// click, then three pictures specific to a single click.
		/// </summary>
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
		    yield return "mouse_left.wmf";
			yield return "mouse_middle.wmf";
			yield return "mouse_right.wmf";
            yield return "mouse-single-click.wmf";
            yield return "mouse-single-middle-click.wmf";
            yield return "mouse-single-right-click.wmf";
		}
	}

	public abstract class MouseClickCommandDefinitionBase: CommandDefinition
	{
		/// <summary>
		/// Private to the base, so both click commands store their button under the same key.
		/// </summary>
		private const string ButtonParameterKey = "button";

		public override string DisplayShortDescription => DisplayDescription;
		public override CommandRequirement Requirement => CommandRequirement.ComputerControlGrid;
		public override CommandCategory Category => CommandCategories.ComputerControlIndirectMouse;


		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}

		/// <summary>
		/// Casts the stored value back to MouseButton; a dictionary built from the default
		/// definition gives Left.
		/// </summary>
		public static MouseButton GetButton(ParameterDictionary parameters)
		{
			return (MouseButton) parameters[ButtonParameterKey].Value;
		}

		public static void SetButton(ParameterDictionary parameters, MouseButton value)
		{
			parameters[ButtonParameterKey].Value = value;
		}

		/// <summary>
		/// Sealed, so subclasses cannot add parameters; the button, defaulting to Left, is the only
		/// one.
		/// </summary>
		public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
		{
			get
			{
				yield return new EnumParameterDefinition<MouseButton>(ButtonParameterKey, MouseButton.Left);
			}
		}
	}

	public class MouseDoubleClickCommandDefinition: MouseClickCommandDefinitionBase
	{
		private static MouseDoubleClickCommandDefinition _instance;
		public static MouseDoubleClickCommandDefinition Instance => _instance ??= new MouseDoubleClickCommandDefinition();

		private MouseDoubleClickCommandDefinition()
		{
		}

		public override string ID => "ComputerControl.MouseDoubleClick";
		public override string DisplayName => "Double click".T("Computer Control");
		public override string DisplayDescription => "Immediately double click a mouse button.".T("Computer Control Descriptions");

		/// <summary>
		/// Shares the first three symbols with the single click and swaps in double-click pictures
		/// for the last three.
		/// </summary>
		protected sealed override IEnumerable<string> GetSymbolReferences(string language)
		{
			yield return "mouse_left.wmf";
			yield return "mouse_middle.wmf";
			yield return "mouse_right.wmf";
            yield return "mouse-double-click.wmf";
            yield return "mouse-double-middle-click.wmf";
            yield return "mouse-double-right-click.wmf";
        }
	}
}
