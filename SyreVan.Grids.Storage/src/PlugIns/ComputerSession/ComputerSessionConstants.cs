namespace SyreVan.Grids.Storage.PlugIns.ComputerSession
{
    /// <summary>
    /// Common internal defitions for the Computer Session plug-in.
    /// </summary>
    public static class ComputerSessionConstants
    {
        /// <summary>
        /// The commonly used plugin ID for the Computer Session plugin.
        /// </summary>
        public const string ComputerSessionPlugInID = "Settings";

        #region Command Ids

        internal const string ExitCommandId = ComputerSessionPlugInID + ".Exit";
        internal const string LogOffCommandId = ComputerSessionPlugInID + ".LogOff";
        internal const string RestartCommandId = ComputerSessionPlugInID + ".Restart";
        internal const string ShutdownCommandId = ComputerSessionPlugInID + ".ShutDown";
        internal const string StandbyCommandId = ComputerSessionPlugInID + ".Sleep";
        internal const string ScreenOffCommandId = ComputerSessionPlugInID + ".ScreenOff";
        internal const string ChangeUserCommandId = ComputerSessionPlugInID + ".ChangeUser";
        internal const string ToggleMenuCommandId = ComputerSessionPlugInID + ".ToggleMenu";
        internal const string PrintGridCommandId = ComputerSessionPlugInID + ".PrintGrid";
        internal const string UpdateCommandId = ComputerSessionPlugInID + ".Update";

        #endregion

        #region SecondScreenLiveCell

        /// <summary>
        /// The plugin ID for the live cell to control the second screen visibility.
        /// </summary>
        public const string SecondScreenLiveCellID = ComputerSessionPlugInID + ".SecondScreenLiveCell";

        /// <summary>
        /// The plugin ID for the live cell to control whether symbols show on the secondary monitor.
        /// </summary>
        public const string SecondScreenShowSymbolsLiveCellID = ComputerSessionPlugInID + ".SecondScreenSymbols";

        #endregion
    }
}
