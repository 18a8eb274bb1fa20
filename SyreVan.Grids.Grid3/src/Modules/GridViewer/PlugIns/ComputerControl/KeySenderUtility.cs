/*
 * Turns each line break into the {enter} key token.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;

public static class KeySenderUtility
{
    public static string EscapeCarriageReturns(string input)
    {
        // CRLF is replaced first so that one pair yields one {enter}, not two.
        input = input.Replace("\r\n", "{enter}");
        input = input.Replace("\r", "{enter}");
        input = input.Replace("\n", "{enter}");
        return input;
    }
}
