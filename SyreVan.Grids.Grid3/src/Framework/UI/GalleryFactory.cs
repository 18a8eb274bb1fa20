/*
 * Builds the gallery view models that the editor's pickers show: cell shapes, font families, font
 * sizes, skin tones and colours. Each factory pairs every value with a caption and with a command
 * from the caller's createCommand delegate, and passes getSelectedValues through so the gallery
 * can mark the current choice. Font family and font size lists are computed on first use and then
 * cached in static fields for the life of the process. The colour and font galleries add action
 * items after the plain values: browse, pick from screen, none and apply-all.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Drawing;
using SyreVan.Drawing.Brushes;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.Windows.Font.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Services;
using SyreVan.Threading;
using SyreVan.Translation;
using System;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.Symbols;
using System.Windows.Input;

namespace SyreVan.Grids.Grid3.Framework.UI {
  public static class GalleryFactory {
    public const int SkinToneGalleryWidth = 230;

    /// <summary>
    /// Sorted list of every font the platform reports, filled on first read of AllFontFamilies and
    /// never refreshed afterwards.
    /// </summary>
    private static List<string> _allFontFamilies;
    /// <summary>
    /// Curated subset of _allFontFamilies, built on first read of FontFamilies.
    /// </summary>
    private static List<string> _fontFamilies;

    public static GalleryViewModel<CellBackgroundShape> CreateCellShapeGallery(Func<CellBackgroundShape, ICommand> createCommand, Func<IEnumerable<CellBackgroundShape>> getSelectedValues) {
            return new GalleryViewModel<CellBackgroundShape>(
                Shapes.Select(value => new GalleryItemViewModel<CellBackgroundShape>(value, EnumTranslator.GetTranslation(value), createCommand(value))),
                getSelectedValues);
        }

        /// <summary>
        /// The order of the yields is the order the shapes appear in the gallery.
        /// </summary>
        private static IEnumerable<CellBackgroundShape> Shapes {
            get {
                yield return CellBackgroundShape.Rectangle;
                yield return CellBackgroundShape.Rounded;
                yield return CellBackgroundShape.UniformRounded;
                yield return CellBackgroundShape.RoundedOneCorner;
                yield return CellBackgroundShape.Circular;
                yield return CellBackgroundShape.TwoDots;
                yield return CellBackgroundShape.Square;
                yield return CellBackgroundShape.ThreeDots;
                yield return CellBackgroundShape.FourDots;
                yield return CellBackgroundShape.Emboss;
                yield return CellBackgroundShape.Frame;
            }
        }

        public static IEnumerable<string> AllFontFamilies {
          // OrderBy uses the default string comparer, so the gallery is alphabetical in the
          // current culture.
          get { return _allFontFamilies ??= ServiceContainer.GlobalInstance.GetService<IPlatformSettings>().FontFamilies.OrderBy(x => x).ToList(); }
        }

        public static IEnumerable<string> FontFamilies {
            get {
                if (_fontFamilies == null) {
	                var fonts = new List<string>();
	                
					// Pick some fonts that we expect to be best for Grid 3
				    fonts.Add("Booster");
				    fonts.Add("Dosis");
				    fonts.Add("Medrano");
				    fonts.Add("Roboto");
				    // This font is only offered on Windows.
				    if (PlatformUtility.PlatformType == PlatformType.Windows) fonts.Add("Sassoon Infant");
				    fonts.Add("Segoe UI");
				    fonts.Add("Short Stack");

                    // Intersect drops any chosen font that is not installed and any duplicates.
                    // For example, if Medrano is missing, the gallery shows the other names in
                    // sorted order.
                    _fontFamilies = fonts.Intersect(AllFontFamilies).OrderBy(x => x).ToList();
                }
                return _fontFamilies;
            }
        }

        /// <summary>
        /// The first item carries the sentinel value "ThemeFont", previewed in the theme's own font
        /// family. The curated families follow, each previewed in its own face. On Windows only, a
        /// "More..." item with a null value comes last.
        /// </summary>
        public static GalleryViewModel<string> CreateFontFamilyGallery(Func<string, ICommand> createCommand, Func<IEnumerable<string>> getSelectedValues, Theme theme, ClosableViewModelBase parent) {
	        var iconLoader = ServiceContainer.GlobalInstance.GetService<IIconLoader>();
            var items = new GalleryItemViewModel<string>[]{
	            new("ThemeFont", StringTranslator.T("Theme font", "Grid Editor"), createCommand("ThemeFont"), iconLoader.LoadIcon(IconName.Style), ThemeInfo.ForTheme(theme).FontFamily)
            }.AsEnumerable();
            
            items = items.Concat(FontFamilies.Select(ff => new GalleryItemViewModel<string>(ff, ff, createCommand(ff), null, ff)));
            if (PlatformUtility.PlatformType == PlatformType.Windows) items = items.Concat(
	            new GalleryItemViewModel<string>[]{
		            new(null, StringTranslator.T("More...", "Grid Editor"), new MoreFontsPreviewCommand(async () => {
			            // The using block disposes the browser view model once the window has
			            // closed and any result has been applied.
			            using (var soloBrowser = new SingleTabBrowserWindowViewModel(w => new FontsTabViewModel(w))) {
				            await ServiceContainer.GlobalInstance.GetService<IWindowManager>().ShowSingleTabBrowserWindowAsync(soloBrowser, parent);
				            // Only a FontResultViewModel result applies a font. Any other dialog
				            // result leaves the setting unchanged.
				            if (soloBrowser.DialogResult is FontResultViewModel fontResult) {
					            createCommand(fontResult.Model).Execute(null);
				            }
			            }
		            }, createCommand("Arial") as IPreviewCommand), iconLoader.LoadIcon(IconName.Font))
	            });
            return new GalleryViewModel<string>(items, getSelectedValues);
        }

	    /// <summary>
	    /// Executes the browse action but hands Preview and CancelPreview to the wrapped command.
	    /// When createCommand("Arial") is not an IPreviewCommand, _preview is null and previewing
	    /// does nothing.
	    /// </summary>
	    private class MoreFontsPreviewCommand : DelegateCommand, IPreviewCommand {
		    private readonly IPreviewCommand _preview;

		    public MoreFontsPreviewCommand(Action execute, IPreviewCommand preview) : base(execute) {
			    _preview = preview;
		    }

		    public void CancelPreview() {
				_preview?.CancelPreview();
		    }

		    public void Preview(object parameter) {
			    _preview?.Preview(parameter);
		    }
	    }

	    public static GalleryViewModel<string> CreateAllFontFamiliesGallery(Func<string, ICommand> createCommand, Func<IEnumerable<string>> getSelectedValues) {
            return new GalleryViewModel<string>(AllFontFamilies.Select(ff => new GalleryItemViewModel<string>(ff, ff, createCommand(ff), null, ff)), getSelectedValues);
        }

        public static GalleryViewModel<double> CreateFontSizeGallery(Func<double, ICommand> createCommand, Func<IEnumerable<double>> getSelectedValues) {
			// Maps each size linearly onto a preview height from 12 to 30: 18 / (570 - 8) ≈ 0.032
			// per point. The largest size, 570, gives 30, and the smallest, 8, gives 30 - 562 ×
			// 0.032 = 12.
			var heightDiffMax = 18d / (FontSizes.Max() - FontSizes.Min());
			Func<int, double> getFontSize = (int size) => (size * heightDiffMax) + 30 - (FontSizes.Max() * heightDiffMax);
			
	        // The caption truncates to int, which loses nothing because every listed size is a
	        // whole number.
	        return new GalleryViewModel<double>(FontSizes.Select(value => new GalleryItemViewModel<double>(value, ((int) value).ToString(), createCommand(value), null, getFontSize((int)value))), getSelectedValues);
        }

	    private static List<double> _fontSizes;
	    public static IEnumerable<double> FontSizes {
		    get {
			    // A fixed list, lazily cached. CreateFontSizeGallery depends on its minimum and
			    // maximum being different.
			    return _fontSizes ??= new double[] { 8, 10, 11, 12, 14, 16, 18, 20, 24, 28, 32, 36, 40, 44, 48, 54, 60, 66, 72, 80, 88, 96, 106, 118, 130, 142, 158, 174, 192, 212, 234, 258, 286, 316, 348, 384, 424, 468, 516, 570 }.ToList();
		    }
	    }

	    /// <summary>
	    /// The gallery is keyed by Color rather than SkinTone, so the selected tones are turned
	    /// into colours. SkinTone.None becomes Transparent, which matches the default item appended
	    /// after the twelve tones.
	    /// </summary>
	    public static GalleryViewModel<Color> CreateSkinToneGallery(Func<SkinTone, ICommand> createCommand, Func<IEnumerable<SkinTone>> getSelectedValues, string defaultLabelOverride = null) {
		    var galleryViewModel = new GalleryViewModel<Color>(LayoutSkinTones(createCommand), () => getSelectedValues().Select(s => s == SkinTone.None ? Colors.Transparent : SkinToneConverter.GetPrimarySkinColor(s)));
		    // No/default skin tone option.
		    galleryViewModel.AddItem(new GalleryItemViewModel<Color>(Colors.Transparent, defaultLabelOverride ?? StringTranslator.T("Symbol set default", "General"), createCommand(SkinTone.None)));

		    return galleryViewModel;
	    }

	    /// <summary>
	    /// The yield order fixes the swatch layout. Captions are null, so each item shows only its
	    /// colour.
	    /// </summary>
	    private static IEnumerable<GalleryItemViewModel<Color>> LayoutSkinTones(Func<SkinTone, ICommand> createCommand) {
		    // Create the skin tone items in the correct layout for the gallery.
		    yield return new GalleryItemViewModel<Color>(SkinToneConverter.GetPrimarySkinColor(SkinTone.Light), null, createCommand(SkinTone.Light));
		    yield return new GalleryItemViewModel<Color>(SkinToneConverter.GetPrimarySkinColor(SkinTone.Lighter), null, createCommand(SkinTone.Lighter));
		    yield return new GalleryItemViewModel<Color>(SkinToneConverter.GetPrimarySkinColor(SkinTone.Tan), null, createCommand(SkinTone.Tan));
		    yield return new GalleryItemViewModel<Color>(SkinToneConverter.GetPrimarySkinColor(SkinTone.MediumTan), null, createCommand(SkinTone.MediumTan));
		    yield return new GalleryItemViewModel<Color>(SkinToneConverter.GetPrimarySkinColor(SkinTone.MediumBrown), null, createCommand(SkinTone.MediumBrown));
		    yield return new GalleryItemViewModel<Color>(SkinToneConverter.GetPrimarySkinColor(SkinTone.TanBrown), null, createCommand(SkinTone.TanBrown));
		    yield return new GalleryItemViewModel<Color>(SkinToneConverter.GetPrimarySkinColor(SkinTone.MediumLight), null, createCommand(SkinTone.MediumLight));
		    yield return new GalleryItemViewModel<Color>(SkinToneConverter.GetPrimarySkinColor(SkinTone.Medium), null, createCommand(SkinTone.Medium));
		    yield return new GalleryItemViewModel<Color>(SkinToneConverter.GetPrimarySkinColor(SkinTone.MediumDark), null, createCommand(SkinTone.MediumDark));
		    yield return new GalleryItemViewModel<Color>(SkinToneConverter.GetPrimarySkinColor(SkinTone.Dark), null, createCommand(SkinTone.Dark));
		    yield return new GalleryItemViewModel<Color>(SkinToneConverter.GetPrimarySkinColor(SkinTone.Black), null, createCommand(SkinTone.Black));
		    yield return new GalleryItemViewModel<Color>(SkinToneConverter.GetPrimarySkinColor(SkinTone.Black2), null, createCommand(SkinTone.Black2));
	    }

	    /// <summary>
	    /// Opens the colour browser starting from value. A null result means nothing was chosen and
	    /// nothing happens. Otherwise the command runs on the UI thread, and InvalidateSelectedItem
	    /// makes the gallery re-read the selection.
	    /// </summary>
	    private static async Task BrowseForColor(Func<Color, ICommand> createCommand, GalleryViewModel<Color> menu, bool allowTransparency, Color value, ClosableViewModelBase parent) {
		    var selected = await ServiceContainer.GlobalInstance.GetService<IWindowManager>().ShowColorBrowser(value, allowTransparency, parent);
		    if (selected != null) {
			    ServiceContainer.GlobalInstance.GetService<IDispatcher>().QueueOnUIThread(() => {
				    createCommand(selected.Value).Execute(selected);
				    menu.InvalidateSelectedItem();
			    });
		    }
	    }
	    
	    /// <summary>
	    /// Each colour gets a RelayCommand that applies a ChangeSettingAction through the editing
	    /// context. The selection is always the single current value.
	    /// </summary>
	    public static GalleryViewModel<Color> CreateColorGallery(GridEditingContext context, Func<Color> getValue, Action<Color> setValue, IEnumerable<string> invalidatedThumbnails, ClosableViewModelBase parent) {
		    return CreateColorGallery(value => new RelayCommand(() => context.DoAction(new ChangeSettingAction<Color>(getValue, setValue, value, invalidatedThumbnails))),
			    () => new[] { getValue() }, parent);
	    }

	    /// <summary>
	    /// Items are added in this order: palette colours, then Adjust, then Find (Windows only),
	    /// then none if noneCaption is set, then apply-all if applyAllCaption is set.
	    /// </summary>
	    public static GalleryViewModel<Color> CreateColorGallery(Func<Color, ICommand> createCommand, Func<IEnumerable<Color>> getSelectedValues, ClosableViewModelBase parent, 
		    string noneCaption = null, object noneImage = null, string applyAllCaption = null, ICommand applyAllCommand = null) {
		    var iconLoader = ServiceContainer.GlobalInstance.GetService<IIconLoader>();
		    GalleryViewModel<Color> menu = new GalleryViewModel<Color>(SharedPaletteColors.Colors.Select(value => new GalleryItemViewModel<Color>(value, null, createCommand(value))), getSelectedValues);

		    // The last palette colour is the Adjust button.
		    menu.AddItem(new GalleryItemViewModel<Color>(new Color(), AdjustColourLabel, new DelegateCommand(async () => {
			    // Transparency is allowed in the browser only when a none option is shown without
			    // a custom image. getSelectedValues must return at least one colour here, because
			    // First throws on an empty sequence.
			    await BrowseForColor(createCommand, menu, noneCaption != null && noneImage==null, getSelectedValues().First(), parent);
		    })));

		    if (PlatformUtility.PlatformType == PlatformType.Windows) {
				// The Find item's value has alpha 0, so it never matches a real palette colour.
				menu.AddItem(new GalleryItemViewModel<Color>(Color.FromArgb(0, 128, 128, 128), StringTranslator.T("Find", "Grid Editor"), new DelegateCommand(() => {
					PickColor(createCommand, menu);
				}), iconLoader.LoadIcon(IconName.Eyedropper)));
			}
		    if (noneCaption!=null) {
			    menu.AddItem(new GalleryItemViewModel<Color>(Colors.Transparent, noneCaption, createCommand(Colors.Transparent), noneImage ?? ServiceContainer.GlobalInstance.GetService<IWindowResourceLoader>().CreateDefaultNoneImage()));
		    }
		    // The apply-all item uses the caller's command as it is, not one made by
		    // createCommand.
		    if (applyAllCaption!=null) menu.AddItem(new GalleryItemViewModel<Color>(Colors.Transparent, applyAllCaption, applyAllCommand, iconLoader.LoadIcon(IconName.ApplyAll)));
		    return menu;
	    }

	    /// <summary>
	    /// Translated once, when the type is first initialised.
	    /// </summary>
	    public static string AdjustColourLabel { get; } = StringTranslator.T("Adjust colour", "Grid Editor");

	    private static void PickColor(Func<Color, ICommand> createCommand, GalleryViewModel<Color> menu) {
		    // The screen picker runs on the UI thread at one step above Idle priority. The gallery
		    // is invalidated even when the pick is cancelled and returns null.
		    ServiceContainer.GlobalInstance.GetService<IDispatcher>().QueueOnUIThread(() => {
			    var newColor = ServiceContainer.GlobalInstance.GetService<IWindowManager>().ShowScreenColorPicker();
			    if (newColor != null) createCommand(newColor.Value).Execute(newColor);
				menu.InvalidateSelectedItem();
		    }, InvokePriority.Idle + 1);
	    }
    }
}
