using System.Collections.Generic;
using System.Linq;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	public abstract class IndicatorCommandDefinition : CommandDefinition
	{
		private const string IndicatorEnabledParameterKey = "indicatorenabled";

		public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
		{
			get
			{
				yield return new BooleanParameterDefinition(IndicatorEnabledParameterKey, IndicatorEnabledDefault);

				foreach (var definition in IndicatorParameterDefinitions)
				{
					yield return definition;
				}
			}
		}

		protected virtual bool IndicatorEnabledDefault => true;

		protected virtual IEnumerable<ParameterDefinition> IndicatorParameterDefinitions => Enumerable.Empty<ParameterDefinition>();

		/// <summary>
		/// Gets a description for the indication, in case its color must be described to the user
		/// </summary>
		public virtual string DisplayIndicatorDescription => StringTranslator.T("Change colour when active", "Grid Viewer", null, null);

		public static bool GetIndicatorEnabled(ParameterDictionary parameters)
		{
			return (bool)parameters[IndicatorEnabledParameterKey].Value;
		}

		public static void SetIndicatorEnabled(ParameterDictionary parameters, bool enabled)
		{
			parameters[IndicatorEnabledParameterKey].Value = enabled;
		}

		/// <summary>
		/// Gets a grouping of the indication command, as a command can only indicate at most one color
		/// </summary>
		public virtual object IndicatorGroup => null;
	}
}
