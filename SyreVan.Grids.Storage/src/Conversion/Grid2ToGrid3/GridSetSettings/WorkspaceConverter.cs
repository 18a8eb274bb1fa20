/*
 * Converts workspace values between the Grid2 user settings enum and the Grid3 grid set settings
 * enum. Both methods map each member to the member of the same name in the other enum, matching by
 * name and not by number, so the two enums' numeric values need not line up. Any value without a
 * case throws ArgumentOutOfRangeException; that covers an integer cast to the enum outside its
 * members, or a member added to only one enum. For every listed member, ConvertBack(Convert(x))
 * gives back x.
 */
using System;
using G2Workspace = SyreVan.Grids.Storage.Grid2.UserSettings.Workspace;
using G3Workspace = SyreVan.Grids.Storage.Grid3.GridSetSettings.Workspace;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.GridSetSettings
{
    public static class WorkspaceConverter
    {
        /// <summary>
        /// Maps a Grid2 workspace to its Grid3 counterpart. A new workspace needs a case here and
        /// also in ConvertBack; otherwise converting it throws, and the round trip no longer
        /// returns the value it started with.
        /// </summary>
        public static G3Workspace Convert(G2Workspace g2Workspace)
        {
            // Every listed member maps to the member of the same name, so Grid2 Sms becomes Grid3
            // Sms whatever numbers the two enums give it.
            switch (g2Workspace)
            {
                case G2Workspace.None:
                    return G3Workspace.None;
                case G2Workspace.Default:
                    return G3Workspace.Default;
                case G2Workspace.Current:
                    return G3Workspace.Current;
                case G2Workspace.TextChatMessages:
                    return G3Workspace.TextChatMessages;
                case G2Workspace.TextChat:
                    return G3Workspace.TextChat;
                case G2Workspace.ComputerControl:
                    return G3Workspace.ComputerControl;
                case G2Workspace.Sms:
                    return G3Workspace.Sms;
                case G2Workspace.Internet:
                    return G3Workspace.Internet;
                case G2Workspace.Email:
                    return G3Workspace.Email;
                case G2Workspace.Media:
                    return G3Workspace.Media;
                case G2Workspace.Calculator:
                    return G3Workspace.Calculator;
                case G2Workspace.SymbolChat:
                    return G3Workspace.SymbolChat;
                case G2Workspace.Clock:
                    return G3Workspace.Clock;
                case G2Workspace.Contacts:
                    return G3Workspace.Contacts;
                case G2Workspace.Settings:
                    return G3Workspace.Settings;
                case G2Workspace.WordProcessor:
                    return G3Workspace.WordProcessor;
                case G2Workspace.Skype:
                    return G3Workspace.Skype;
                case G2Workspace.Dvd:
                    return G3Workspace.Dvd;
                case G2Workspace.ProgramControl:
                    return G3Workspace.ProgramControl;
                case G2Workspace.WebCam:
                    return G3Workspace.WebCam;
                case G2Workspace.Photos:
                    return G3Workspace.Photos;
                // This is reached by a value with no case, such as (G2Workspace)999 or a member
                // that exists only in Grid2. The exception names g2Workspace as the parameter.
                default:
                    throw new ArgumentOutOfRangeException(nameof(g2Workspace));
            }
        }
        /// <summary>
        /// Mirrors Convert case for case, mapping a Grid3 workspace back to its Grid2 member of the
        /// same name.
        /// </summary>
        public static G2Workspace ConvertBack(G3Workspace g3Workspace)
        {
            // The list of cases must match Convert's list; if a member is missing here, a value
            // that converted forward fails on the way back.
            switch (g3Workspace)
            {
                case G3Workspace.None:
                    return G2Workspace.None;
                case G3Workspace.Default:
                    return G2Workspace.Default;
                case G3Workspace.Current:
                    return G2Workspace.Current;
                case G3Workspace.TextChatMessages:
                    return G2Workspace.TextChatMessages;
                case G3Workspace.TextChat:
                    return G2Workspace.TextChat;
                case G3Workspace.ComputerControl:
                    return G2Workspace.ComputerControl;
                case G3Workspace.Sms:
                    return G2Workspace.Sms;
                case G3Workspace.Internet:
                    return G2Workspace.Internet;
                case G3Workspace.Email:
                    return G2Workspace.Email;
                case G3Workspace.Media:
                    return G2Workspace.Media;
                case G3Workspace.Calculator:
                    return G2Workspace.Calculator;
                case G3Workspace.SymbolChat:
                    return G2Workspace.SymbolChat;
                case G3Workspace.Clock:
                    return G2Workspace.Clock;
                case G3Workspace.Contacts:
                    return G2Workspace.Contacts;
                case G3Workspace.Settings:
                    return G2Workspace.Settings;
                case G3Workspace.WordProcessor:
                    return G2Workspace.WordProcessor;
                case G3Workspace.Skype:
                    return G2Workspace.Skype;
                case G3Workspace.Dvd:
                    return G2Workspace.Dvd;
                case G3Workspace.ProgramControl:
                    return G2Workspace.ProgramControl;
                case G3Workspace.WebCam:
                    return G2Workspace.WebCam;
                case G3Workspace.Photos:
                    return G2Workspace.Photos;
                // This is reached by a Grid3 value with no Grid2 counterpart listed above,
                // including out-of-range casts. The exception names g3Workspace as the parameter.
                default:
                    throw new ArgumentOutOfRangeException(nameof(g3Workspace));
            }
        }
    }
}
