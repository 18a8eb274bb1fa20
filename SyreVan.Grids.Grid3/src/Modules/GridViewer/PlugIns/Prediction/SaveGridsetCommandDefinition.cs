/*
 * Defines the internal command with ID internal.savegridset as one shared instance, built on the
 * first read of Instance. The private constructor leaves Instance as the only way to obtain it,
 * and the execution type is Normal whatever parameters are given.
 */
using System;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Prediction.AutoContentCells;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction
{
	public class SaveGridsetCommandDefinition : InternalCommandDefinition
	{
		private static SaveGridsetCommandDefinition _instance;

		public override String ID
		{
			get { return "internal.savegridset"; }
		}

		public static SaveGridsetCommandDefinition Instance
		{
			get { return _instance ?? (_instance = new SaveGridsetCommandDefinition()); }
		}

		private SaveGridsetCommandDefinition()
		{
		}

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.Normal;
		}
	}
}
