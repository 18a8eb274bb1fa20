/*
 * Applies the current shift and caps lock state to a piece of text before it is used.
 * ApplyShiftKey reads the capitalisation status from the grid viewer. For all caps it upper-cases
 * every UnambiguousText child, and for first-letter caps it upper-cases only the first character
 * of the first non-empty child. In both of these cases it changes a clone, so the caller's text
 * object is left as it was, and any other status returns the same instance.
 */
using SyreVan.Grids.Grid3.Framework.Storage.MessageQueue;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Storage.Grid3.LiveCells;
using SyreVan.Grids.Storage.Grid3.Media;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;
using SyreVan.Grids.Storage.PlugIns.Prediction;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.TextProcessing.Predictor;
using System;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Storage.PlugIns.WebControl;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.ComputerControl;
using SyreVan.Grids.Grid3.Framework.Utils;
using SyreVan.Services;
using SyreVan.Annotations;
using SyreVan.Grids.Storage.PlugIns.Photos;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Photos;
using SyreVan.Grids.Storage.PlugIns.Demo;
using SyreVan.Grids.Grid3.Framework.ComponentModel;
using SyreVan.Grids.Grid3.Packages;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Controls;
using SyreVan.Grids.Grid3.Framework.Communication;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace
{
    public static class WorkspaceCommandHandlerHelper
    {
        public static TextBase ApplyShiftKey(GridViewer gridViewer, TextBase text)
        {
            var capitalisationStatus = CapitalisationHelper.GetCapitalisationStatus(gridViewer);

            if (capitalisationStatus == Capitalisation.AllCaps)
            {
                text = text.Clone();
                foreach (var child in text.GetChildren<UnambiguousText>())
                {
                    child.SetText(child.Text.ToUpper());
                }
            }
            else if (capitalisationStatus == Capitalisation.FirstLetterCaps)
            {
                // Empty text is returned as it is, without cloning.
                if (text.Text.Length > 0)
                {
                    text = text.Clone();
                    foreach (var child in text.GetChildren<UnambiguousText>())
                    {
                        // Empty leading children are skipped, and the break stops after the first
                        // child that is changed. So "hello world" held in one child becomes "Hello
                        // world", not "Hello World".
                        if (child.Text.Length <= 0)
                            continue;
                        // ReSharper disable once RedundantToStringCall
                        child.SetText(char.ToUpper(child.Text[0]).ToString() + child.Text.Substring(1));
                        break;
                    }
                }
            }
            return text;
        }

    }
}
