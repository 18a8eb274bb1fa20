/*
 * Live cell content that shows one animation from a scheme's installed symbol library, with fixed
 * commands and a fixed caption and image. The animation name is the cell id, or a fixed default
 * name when the id is null or empty. AnimationSymbol builds a library reference to the animation's
 * picture. AnimationArchiveFolder opens the animation's folder the first time it is read, but only
 * when there is a plug-in and the library's licence is installing, trial or licenced; the opened
 * folder is passed to AddDisposable. Errors while opening are logged and null is returned.
 */
using System;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.IO;
using SyreVan.Symbols;
using SyreVan.Symbols.SymbolLibraryService;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Animation
{
    public class AnimationLiveCellViewModel : LiveCellContentViewModel
    {
        public BrowserAnimationPlugInBase PlugIn { get; }

        public readonly string _animationName;
        private readonly string _schemeName;

        /// <summary>
        /// A new symbol is built on every read. For example, scheme S and name N give the reference
        /// "[S]N.emf".
        /// </summary>
        public ISymbol AnimationSymbol => new LibrarySymbol($"[{_schemeName}]{_animationName}.emf");

        public AnimationLiveCellViewModel(string cellSubType, string id, string schemeName,
                                          BrowserAnimationPlugInBase plugIn,
                                          CellStyleContentViewModel styleContent,
                                          CaptionAndImageCellContent captionAndImageContent)
            : base(cellSubType, id, CellBackgroundShape.NoShape,
                   styleContent,
                   new CellFixedCommandsContentViewModel(),
                   new CellFixedCaptionAndImageContentViewModel(captionAndImageContent))
        {
            _animationName = String.IsNullOrEmpty(id) ? "dilbertthedog" : id;
            _schemeName = schemeName;
            PlugIn = plugIn;
        }
        
        public IArchiveFolder AnimationArchiveFolder
        {
            get
            {
                // The field stays null when the library is missing, the licence state is not
                // listed, or opening throws, so every later read tries again; after a success the
                // cached folder is returned.
                if (_animationArchiveFolder == null && PlugIn != null)
                {
                    try
                    {
                        var library = AnimationSymbolLibrary.Instance(_schemeName);
                        if (library != null)
                        {
                            // Any other licence state leaves the folder unopened and null.
                            switch (library.Licence.LicenceState)
                            {
                                case LicenceStates.Installing:
                                case LicenceStates.Trial:
                                case LicenceStates.Licenced:
                                    _animationArchiveFolder = AddDisposable(AnimationSymbolLibrary.GetAnimationFolder(library, _animationName));
                                    break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.ErrorFormat("Error opening animation: {0}", e);
                    }
                }

                return _animationArchiveFolder;
            }
        }

        private IArchiveFolder _animationArchiveFolder;
    }
}
