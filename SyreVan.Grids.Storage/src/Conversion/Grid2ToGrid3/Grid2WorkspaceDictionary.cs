/*
 * Assigns every grid of a Grid 2 user a workspace and workspace state by walking jump links
 * between grids, depth-first from the startup grid. A grid takes the workspace named by its own
 * commands, else the one carried in by the jump that reached it, and keeps the carried state when
 * its own state is None. Grids no jump reaches are then walked, in `GridNames` order, each
 * starting from the user's initial workspace. The shared list of remaining grids marks which grids
 * are done.
 */
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids;
using SyreVan.Grids.Storage.Grid2;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.Grids;
using SyreVan.Grids.Storage.Grid2.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3
{
    /// <summary>
    /// Maps grid name to workspace and state, filled once in the constructor; several keys may hold
    /// the same instance when grids inherit their workspace.
    /// </summary>
    public class Grid2WorkspaceDictionary : Dictionary<string, Grid2WorkspaceAndState>
    {
        /// <summary>
        /// Initial workspace from the startup settings, used for unreached grids and for the
        /// "workspace.default" command.
        /// </summary>
        private readonly Workspace _startWorkspace;

        public Grid2WorkspaceDictionary(User g2User)
        {
            _startWorkspace = g2User.UserSettings.Startup.InitialWorkspace;

            // The walk removes each grid from this list as it is visited, so what is left is
            // exactly the unvisited grids.
            var remainingGrids = g2User.GridNames.Select(g => g2User.Grids[g]).ToList();

            // The start grid is walked first so it and every grid reachable from it get workspaces
            // inherited along jump links, not the plain start workspace.
            ParseGrid(remainingGrids, g2User.UserSettings.Startup.StartGrid, new Grid2WorkspaceAndState(_startWorkspace));
            // Each pass visits at least the first remaining grid and removes it, so the loop ends
            // once every grid has a key.
            while (remainingGrids.Any())
            {
                ParseGrid(remainingGrids, remainingGrids.First().Name, new Grid2WorkspaceAndState(_startWorkspace));
            }
        }

        /// <summary>
        /// Assigns a workspace to one grid, then recurses into every cell with a "jump.to" command,
        /// passing the cell's own workspace command or else this grid's workspace; recursion depth
        /// grows with the length of a jump chain.
        /// </summary>
        private void ParseGrid(List<GridContainer> grids, string gridName, Grid2WorkspaceAndState previousGridWorkspace)
        {
            // Already visited grids, unknown names and null destinations are skipped here, which
            // also stops cycles of jumps.
            if (!grids.Any(g => g.Name == gridName)) return;

            // Two remaining grids with the same name make `Single` throw
            // `InvalidOperationException`.
            var grid = grids.Single(g => g.Name == gridName);

            var workspace = FindChangeWorkspaceCommand(grid.GridDocument.Grid.Commands) ?? previousGridWorkspace;
            if (workspace.State == Grid2WorkspaceState.None) workspace.State = previousGridWorkspace.State;

            Add(grid.Name, workspace);

            grids.Remove(grid);

            foreach (var cell in grid.GridDocument.Grid.Cells.Where(c => c.Commands.Any(cmd => cmd.Id == "jump.to")))
            {
                var jumpDestination = FindJumpCommandDestination(cell);

                var jumpWorkspace = FindChangeWorkspaceCommand(cell.Commands);
                ParseGrid(grids, jumpDestination, jumpWorkspace ?? workspace);
            }
        }

        /// <summary>
        /// Reads parameter 1 of the cell's first "jump.to" command, returning null when it is
        /// absent so `ParseGrid` skips the jump.
        /// </summary>
        private static string FindJumpCommandDestination(Cell cell)
        {
            var jumpCommand = cell.Commands.FirstOrDefault(cmd => cmd.Id == "jump.to");
            if (jumpCommand == null) return null;
            if (!jumpCommand.Parameters.ContainsKey(1)) return null;
            return jumpCommand.Parameters[1].Value;
        }

        /// <summary>
        /// Checks ids in the fixed order below, not command order, so with both "email.new" and
        /// "workspace.email" present EmailNew wins; returns a fresh instance, or null when no id
        /// matches so callers fall back to the inherited workspace.
        /// </summary>
        private Grid2WorkspaceAndState FindChangeWorkspaceCommand(CommandCollection commands)
        {
            if (commands.Any(cmd => cmd.Id == "workspace.calculator")) return new Grid2WorkspaceAndState(Workspace.Calculator);
            if (commands.Any(cmd => cmd.Id == "workspace.chat")) return new Grid2WorkspaceAndState(Workspace.TextChatMessages);
            if (commands.Any(cmd => cmd.Id == "workspace.clock")) return new Grid2WorkspaceAndState(Workspace.Clock);
            if (commands.Any(cmd => cmd.Id == "workspace.contacts")) return new Grid2WorkspaceAndState(Workspace.Contacts);
            if (commands.Any(cmd => cmd.Id == "workspace.dvd")) return new Grid2WorkspaceAndState(Workspace.Dvd);
            if (commands.Any(cmd => cmd.Id == "email.new")) return new Grid2WorkspaceAndState(Workspace.Email, Grid2WorkspaceState.EmailNew);
            if (commands.Any(cmd => cmd.Id == "email.reply")) return new Grid2WorkspaceAndState(Workspace.Email, Grid2WorkspaceState.EmailEdit);
            if (commands.Any(cmd => cmd.Id == "email.edit")) return new Grid2WorkspaceAndState(Workspace.Email, Grid2WorkspaceState.EmailEdit);
            if (commands.Any(cmd => cmd.Id == "workspace.email")) return new Grid2WorkspaceAndState(Workspace.Email);
            if (commands.Any(cmd => cmd.Id == "workspace.environmentcontrol")) return new Grid2WorkspaceAndState(Workspace.EnvironmentControl);
            if (commands.Any(cmd => cmd.Id == "workspace.music")) return new Grid2WorkspaceAndState(Workspace.Media);
            if (commands.Any(cmd => cmd.Id == "workspace.osk")) return new Grid2WorkspaceAndState(Workspace.ComputerControl);
            if (commands.Any(cmd => cmd.Id == "workspace.photos")) return new Grid2WorkspaceAndState(Workspace.Photos);
            if (commands.Any(cmd => cmd.Id == "workspace.programcontrol")) return new Grid2WorkspaceAndState(Workspace.ProgramControl);
            if (commands.Any(cmd => cmd.Id == "workspace.settings")) return new Grid2WorkspaceAndState(Workspace.Settings);
            if (commands.Any(cmd => cmd.Id == "workspace.skype")) return new Grid2WorkspaceAndState(Workspace.Skype);
            if (commands.Any(cmd => cmd.Id == "sms.new")) return new Grid2WorkspaceAndState(Workspace.Sms, Grid2WorkspaceState.SmsNew);
            if (commands.Any(cmd => cmd.Id == "workspace.sms")) return new Grid2WorkspaceAndState(Workspace.Sms);
            if (commands.Any(cmd => cmd.Id == "workspace.symbolwriter")) return new Grid2WorkspaceAndState(Workspace.SymbolChat);
            if (commands.Any(cmd => cmd.Id == "workspace.text")) return new Grid2WorkspaceAndState(Workspace.TextChat);
            if (commands.Any(cmd => cmd.Id == "browser.addressbarfocus")) return new Grid2WorkspaceAndState(Workspace.Internet, Grid2WorkspaceState.InternetAddressBar);
            if (commands.Any(cmd => cmd.Id == "browser.webpagefocus")) return new Grid2WorkspaceAndState(Workspace.Internet, Grid2WorkspaceState.InternetWebPage);
            if (commands.Any(cmd => cmd.Id == "workspace.web")) return new Grid2WorkspaceAndState(Workspace.Internet);
            if (commands.Any(cmd => cmd.Id == "workspace.webcam")) return new Grid2WorkspaceAndState(Workspace.WebCam);
            if (commands.Any(cmd => cmd.Id == "workspace.wordprocessor")) return new Grid2WorkspaceAndState(Workspace.WordProcessor);
            // Carries state None, so the state from the jump or parent grid is kept.
            if (commands.Any(cmd => cmd.Id == "workspace.default")) return new Grid2WorkspaceAndState(_startWorkspace);
            return null;
        }
    }

    /// <summary>
    /// Mutable pair of workspace and state; a state of None means `ParseGrid` fills it from the
    /// previous grid.
    /// </summary>
    public class Grid2WorkspaceAndState
    {
        public Workspace Workspace { get; set; }
        public Grid2WorkspaceState State { get; set; }

        public Grid2WorkspaceAndState(Workspace workspace, Grid2WorkspaceState state = Grid2WorkspaceState.None)
        {
            Workspace = workspace;
            State = state;
        }
    }
}
