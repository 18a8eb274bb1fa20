using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Navigation
{
	/// <summary>
	/// Base for navigation commands using a grid name, 
	/// </summary>
	public static class BaseGridNameCommandDefinition
	{
		public const string GridNameParameterKey = "grid";
		
		/// <summary>
		/// Gets the value of the <see cref="GridNameParameterKey"/> parameter 
		/// </summary>
		public static string GetGridName(ParameterDictionary parameters)
		{
			return (string)parameters[GridNameParameterKey].Value;
		}

		/// <summary>
		/// Sets value of the <see cref="GridNameParameterKey"/> parameter
		/// </summary>
		public static void SetGridName(ParameterDictionary parameters, string value)
		{
			parameters[GridNameParameterKey].Value = value;
		}
	}
}
