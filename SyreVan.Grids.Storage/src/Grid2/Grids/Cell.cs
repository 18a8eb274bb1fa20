/*
 * Holds one grid cell's position, magnify factors, visibility, style, text, image and commands,
 * and lists the extra files a cell needs saved beside its grid. GetFiles first yields the cell
 * picture, then walks every command's parameters and yields each attached file, naming everything
 * under a Grids/<grid name> folder from the X and Y of the cell passed in. Word list files are
 * renamed in place just before they are yielded, and their own dependent files follow straight
 * after them.
 */
using System.Collections.Generic;
using System.IO;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Grids
{
  public class Cell : StorageSerializableBase
  {
    /// <summary>
    /// Builds the picture path: grid "Home", cell 2,3 and extension ".png" give Grids\Home\2-3.png
    /// on Windows, joined with the platform separator.
    /// </summary>
    private static string FormatPictureFileName(string gridName, int x, int y, string extension)
    {
      return Path.Combine("Grids", gridName, $"{x}-{y}{extension}");
    }

    public int X { get; set; }
    public int Y { get; set; }
    public int OriginalX { get; set; }
    public int MagnifyX { get; set; }
    public int MagnifyY { get; set; }
    public int ScanBlock { get; set; }
    public bool Hidden { get; set; }
    public int DirectActivate { get; set; }
    public string StylePreset { get; set; }
    public CellAutoContent AutoContentType { get; set; }
    public CellStyle Style { get; set; }    
    public string Caption { get; set; }
    public string Tooltip { get; set; }
    public GridImage Image { get; set; }
    
    public CommandCollection Commands { get; set; }

    public Cell()
    {
      // Both magnify factors start at 1 rather than the int default of 0.
      MagnifyX = MagnifyY = 1;
    }

    /// <summary>
    /// Image gets its own Clone, while Style still points at the same CellStyle object as this
    /// cell.
    /// </summary>
    public Cell Clone()
    {
      return new Cell
      {
        X = X,
        Y = Y,
        OriginalX = OriginalX,
        AutoContentType = AutoContentType,
        Caption = Caption,
        Tooltip = Tooltip,
        Image = Image?.Clone(),       
        Commands = Commands,
        Style = Style,
        MagnifyX = MagnifyX,
        MagnifyY = MagnifyY,
        ScanBlock = ScanBlock,
        Hidden = Hidden,
        DirectActivate = DirectActivate,
        StylePreset = StylePreset
      };
    }

    /// <summary>
    /// Runs lazily, so nothing is renamed or yielded until the caller enumerates; X and Y in every
    /// name come from the cell argument.
    /// </summary>
    public IEnumerable<IStorageSaveable> GetFiles(string gridName, Cell cell, LocalStorageSaveableDataSerializer localDataSerializer)
    {
      // Only file-sourced images are written here; an image from any other source adds nothing.
      if (Image != null && Image.Source == GridImageSource.File)
      {
        yield return FileData.FromBytes(FormatPictureFileName(gridName, cell.X, cell.Y, Image.File.FileExtension), Image.File.Data, false);
      }

      if (Commands != null)
      {
        for (var commandIndex = 0; commandIndex < Commands.Count; commandIndex++)
        {
          var command = Commands[commandIndex];

          foreach (var parameter in command.Parameters)
          {
            // Parameters with no file list are skipped.
            if (parameter.Value.Files == null)
            {
              continue;
            }

            foreach (var file in parameter.Value.Files)
            {
              var wordList = file as WordList;
              // For grid "Home", cell 2,3 and parameter value "fruit" the prefix is
              // Grids\Home\2-3-fruit, so the word list becomes 2-3-fruit.xml.
              var fileNamePrefix = GetParameterFileNamePrefix(gridName, cell.X, cell.Y, parameter.Value.Value);
              if (wordList != null)
              {
                // The name is set before the yield so the consumer sees the word list under the
                // cell-based name.
                wordList.FileName = fileNamePrefix + ".xml";
              }
              yield return file;

              if (wordList != null)
              {
                // Dependent files go in the same grid folder, prefixed with the word list's bare
                // name plus a dash, such as 2-3-fruit-.
                foreach (var otherFile in wordList.GetFiles(Path.Combine("Grids", gridName), Path.GetFileName(fileNamePrefix) + "-"))
                {
                  yield return otherFile;
                }
              }
            }
          }
        }
      }
    }
    private static string GetParameterFileNamePrefix(string gridName, int x, int y, string filename)
    {
      return Path.Combine("Grids", gridName, $"{x}-{y}-{filename}");
    }
  }
}
