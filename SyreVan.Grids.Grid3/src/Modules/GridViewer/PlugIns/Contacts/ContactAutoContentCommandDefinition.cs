using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts
{
	/// <summary>
	/// This is a special command implementation that is not linked to any command definition. Instead, the command handler for contact cells has been modified to recognise instances of this type and handle it.
	/// </summary>
	public class ContactAutoContentCommandDefinition : AutoContentIndicatorCommandDefinition
	{
		#region Constants

		private const string IdParameterKey = "id";

		#endregion Constants

		#region Fields

		private static ContactAutoContentCommandDefinition _instance;

		#endregion Fields

		#region Properties

		public override string ID
		{
			get { return "internal.selectcontact"; }
		}
		public static ContactAutoContentCommandDefinition Instance
		{
			get
			{
				return _instance ?? (_instance = new ContactAutoContentCommandDefinition());
			}
		}

		protected sealed override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
		{
			get
			{
				yield return new StringParameterDefinition(IdParameterKey);
			}
		}

		#endregion Properties

		#region Constructors

		private ContactAutoContentCommandDefinition() { }
		#endregion Constructors

		#region Methods

		public static string GetContactId(ParameterDictionary parameters)
		{
			return (string)parameters[IdParameterKey].Value;
		}
		public static void SetContactId(ParameterDictionary parameters, string value)
		{
			parameters[IdParameterKey].Value = value;
		}

		#endregion Methods
	}
}
