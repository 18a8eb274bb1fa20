/*
 * A read-only caption-and-image view model that mirrors whichever CellContentBase is assigned to
 * it, starting from EmptyCellContent.Instance. AssignContent swaps the source, moves the
 * PropertyChanged subscription from the old content to the new one, and raises Caption and Image.
 * Any later property change on the current content is re-raised under the same name. The
 * alwaysVisible flag given to the constructor stops the cell from reporting itself empty. The
 * image symbol can be written only through the explicit ICellEditableImageContentViewModel
 * interface, and only while the content is word-list content.
 */
using System;
using System.Linq;

using SyreVan.ComponentModel;

using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Conversion;
using SyreVan.Grids.Storage.Grid3.Grids;

using SyreVan.Grids.Input;

using SyreVan.Symbols;
using SyreVan.Symbols.Rendering;
using SyreVan.Text.ObjectModel;
using SyreVan.Utilities;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage
{
    public class CellAutoContentCaptionAndImageContentViewModel : ViewModelBase, ICellCaptionAndImageContentViewModel, ICellEditableImageContentViewModel
    {
        /// <summary>
        /// This is set once in the constructor, and when it is true IsEmpty is always false.
        /// </summary>
        private readonly bool _alwaysVisible;

        private CellContentBase _content;

        /// <summary>
        /// This is always null; the assigned source is exposed through Content instead.
        /// </summary>
        public CaptionAndImageCellContent Model { get { return null; } }

        public CellContentBase Content { get { return _content; } }


        public bool IsEditable
        {
            get { return false; }
        }

        public bool IsHideable
        {
            get { return false; }
        }

        [DependsOn("Caption")]
        public string ReadCaption
        {
            get { return this.Caption; }
        }

        public string Caption
        {
            get { return _content.Caption; }
        }

        public bool CaptionRequiresRefresh
        {
            get { return false; }
        }

        public int CaptionRefreshInterval
        {
            get { return 0; }
        }

        public string AudioDescription
        {
            get
            {
                // Reads follow the caption of the current content.
                return this.Caption;
            }
            set
            {
                // no-op
            }
        }

        public object Image
        {
            get { return _content.Image; }
        }

        public object ThumbnailObject
        {
            get { return null; }
        }

        [DependsOn("Caption", "Image")]
        public bool IsEmpty
        {
            // With alwaysVisible false, an empty caption and a null image, the cell is empty; a
            // caption, an image or alwaysVisible true makes it non-empty.
            get { return !_alwaysVisible && string.IsNullOrEmpty(this.Caption) && this.Image == null; }
        }

        public string ToolTip
        {
            get { return _content.Caption; }
        }

        ISymbol ICellEditableImageContentViewModel.ImageSymbol
        {
            // This is null unless the current content is WordListCellContent.
            get { return (_content as WordListCellContent)?.Image; }
            set
            {
                var wordListContent = _content as WordListCellContent;
                if (wordListContent == null)
                {
                    return;
                }
                // The converted symbol is written into the word-list model; on Windows, when the
                // text holds exactly one symbol run, that run also gets the new symbol.
                wordListContent.Model.Image = GridImageSymbolConverter.ConvertBack(value);
                if (PlatformUtility.PlatformType == PlatformType.Windows)
                {
                    var symbolRuns = wordListContent.Model.Text.GetSymbolRuns().ToList();
                    if (symbolRuns.Count == 1)
                    {
                        symbolRuns[0].Symbol = value;
                    }
                }
            }
        }


        public CellAutoContentCaptionAndImageContentViewModel(bool alwaysVisible)
        {
            _alwaysVisible = alwaysVisible;
            _content = EmptyCellContent.Instance;
        }

        internal void AssignContent(CellContentBase content)
        {
            if (content == null)
            {
                // Null is refused, so _content is never null once the constructor has run.
                throw new ArgumentNullException("content", "Argument cannot be null. Consider using CellContent.Empty instead.");
            }
            if (_content != null)
            {
                // The handler is detached first so the old content stops forwarding changes into
                // this view model.
                _content.PropertyChanged -= HandlePropertyChanged;
            }
            _content = content;
            _content.PropertyChanged += HandlePropertyChanged;
            // These are raised after the swap so listeners re-read Caption and Image from the new
            // content.
            NotifyOfPropertyChange("Caption");
            NotifyOfPropertyChange("Image");
        }

        private void HandlePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Names are passed through unchanged, so a Caption change on the content surfaces as
            // this view model's Caption.
            NotifyOfPropertyChange(e.PropertyName);
        }

        protected override void OnDispose()
        {
            if (_content != null)
            {
                // Detaching here means the content no longer holds this view model through its
                // event after disposal.
                _content.PropertyChanged -= HandlePropertyChanged;
            }
            base.OnDispose();
        }
    }
}
