/*
 * Defines the deliberate-crash plug-in with the ID "DeliberateCrash", offers it on the Desktop,
 * IOS and MedicareBionics sets, and builds a new DeliberateCrashPlugIn for each viewer.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.DeliberateCrash;
using SyreVan.Grids.Storage.PlugIns.Framework;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.DeliberateCrash
{
	public class DeliberateCrashPlugInDefinition : PlugInDefinitionBase<DeliberateCrashPlugIn>
	{
		#region ID Property
		public override string ID
		{
			get { return "DeliberateCrash"; }
		}
		#endregion ID Property
		#region Constructor
		public DeliberateCrashPlugInDefinition()
		{
		}
		#endregion Constructor

		#region CreatePlugIn Method
		/// <summary>
		/// The saved plugInState is not used. Every call returns a fresh plug-in bound to the given
		/// viewer.
		/// </summary>
		public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
		{
			return new DeliberateCrashPlugIn(this, gridViewer);
		}
		#endregion CreatePlugIn Method
		public override EnabledPlugInSet AvailablePlugInSet
		{
			get { return EnabledPlugInSet.Desktop | EnabledPlugInSet.IOS | EnabledPlugInSet.MedicareBionics; }
		}
	}
}
