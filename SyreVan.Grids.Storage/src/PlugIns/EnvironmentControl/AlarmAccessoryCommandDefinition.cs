/*
 * Defines the alarm accessory as a singleton whose Actions list holds two entries, Emergency and
 * Off, each with its own picture.
 */
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
	public class AlarmAccessoryCommandDefinition : AccessoryActionCommandDefinition
	{
		private static AlarmAccessoryCommandDefinition _instance;
		/// <summary>
		/// Creates the only instance on first read; because the constructor is private, every
		/// caller shares it and its cached Actions list.
		/// </summary>
		public static AlarmAccessoryCommandDefinition Instance => _instance ?? (_instance = new AlarmAccessoryCommandDefinition());

		private AlarmAccessoryCommandDefinition()
		{
		}

		public override string ID => "EnvironmentControl.AlarmAccessory";

        public override string AccessoryType => "alarm";

        /// <summary>
        /// Name shown in the command parameters of autocontent making
        /// </summary>
        public override string DisplayName => StringTranslator.T("Alarm", "Environment Control Accessories");

        /// <summary>
        /// This word is added to the displayname in autocontent making
        /// </summary>
        public override string AutoContentName => StringTranslator.T("Alarms", "Environment Control Accessories");

        protected override string SymbolName => "alarm.wmf";

		protected override IEnumerable<AccessoryDefinitionAction> GetActions()
		{
			// Emergency reuses the same file as SymbolName. There is no Power entry, so a command
			// left at the base's default action finds no picture.
			yield return new AccessoryDefinitionAction(AccessoryAction.Emergency, "alarm.wmf", true);
			yield return new AccessoryDefinitionAction(AccessoryAction.Off, "alarm-off.wmf", true);
		}
	}
}
