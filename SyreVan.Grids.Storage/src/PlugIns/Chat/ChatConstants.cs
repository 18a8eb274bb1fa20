/*
 * Chat plug-in IDs for history content and history commands.
 */
namespace SyreVan.Grids.Storage.PlugIns.Chat;

public static class ChatConstants
{
    public const string ChatPlugInID = "Chat";
    public const string ChatHistoryAutoContentID = $"{ChatPlugInID}.History";

    internal const string DeleteFromHistoryCommandId = $"{ChatPlugInID}.DeleteFromHistory";
    internal const string MoreHistoryCommandId = $"{ChatPlugInID}.MoreHistory";

    /// <summary>
    /// Built from the literal ComputerControl prefix, not from ChatPlugInID.
    /// </summary>
    internal const string ShiftCommandId = "ComputerControl.Shift";
}
