/*
 * Describes one embedded file for the report: a human-readable size, a text label and, for image
 * files only, a symbol built from the file bytes.
 */
using SyreVan.Symbols;
using SyreVan.Grids.Storage.Common;

namespace SyreVan.Grids.Grid3.Modules.GridSetSettings.ViewModels.ReportSections
{
    public class ReportFileDataItemViewModel
    {
        public string Text { get; }
        public string FileSize { get; }

        public ISymbol Symbol { get; }

        public ReportFileDataItemViewModel(EmbeddedFileData fileData)
        {
            // The size is computed from the byte length of the embedded data.
            string fileSize = FileData.BytesToHumanReadableString( fileData.FileData.Data.Length );
            FileSize = fileSize;

            // The match is case-sensitive, so ".PNG" takes the default branch. Image files get a
            // preview symbol and just the extension as text. Other files get no symbol.
            switch( fileData.FileData.FileExtension )
            {
                case ".jpg":
                case ".png":
                case ".bmp":
                case ".gridbmp":
                    Symbol = new DataSymbol( fileData.FileData.Data );
                    Text = fileData.FileData.FileExtension;
                    break;
                default:
                    // The description prefix is dropped when it is null or empty. A file with
                    // description "Intro" and extension ".wav" becomes "Intro - .wav - " followed
                    // by the size string.
                    Text = fileData.Description;
                    if (!string.IsNullOrEmpty( Text ) )
                        Text += " - ";
                    Text += fileData.FileData.FileExtension + " - " + fileSize;
                    break;
            }
        }
    }
}
