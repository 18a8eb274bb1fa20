using SyreVan.Grids.Grid3.Modules.GridViewer.ConversationsViewModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.UI.Email;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Services;
using SyreVan.Threading;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Email
{
	/// <summary>
	/// This is a special command implementation that is not linked to any command definition. Instead, the command handler for the email addressing cells has been modified to recognise instances of this type and handle it. This involves toggling the state of those addressing cells.
	/// </summary>
	public class ToggleContactCommandDefinition : AutoContentIndicatorCommandDefinition
	{
		#region Constants

		private const string AddressParameterKey = "address";

		#endregion Constants

		#region Fields

		private static ToggleContactCommandDefinition _instance;

		#endregion Fields

		#region Properties

		public override string ID
		{
			get { return "internal.togglecontact"; }
		}
		public static ToggleContactCommandDefinition Instance
		{
			get
			{
				return _instance ?? (_instance = new ToggleContactCommandDefinition());
			}
		}

		protected sealed override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
		{
			get
			{
				yield return new StringParameterDefinition(AddressParameterKey);
			}
		}

		#endregion Properties

		#region Constructors

		private ToggleContactCommandDefinition() { }

		#endregion Constructors

		#region Methods

		public static string GetContactAddress(ParameterDictionary parameters)
		{
			return (string)parameters[AddressParameterKey].Value;
		}
		public static void SetContactAddress(ParameterDictionary parameters, string value)
		{
			parameters[AddressParameterKey].Value = value;
		}

		#endregion Methods
	}
}
