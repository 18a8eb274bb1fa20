/*
 * Models one grid: its layout, alignment, colours, column and row definitions, cells, grid-level
 * commands, auto-content commands, scan block descriptions and word list, plus a thumbnail type
 * that carries only the GUID. Grid gathers images, embedded files and commands from cells, the
 * word list and both command sets. Auto-content groups count only when some cell uses their type.
 * Change tracking from SerializableBase is gated by an access mode: until EnableAccessMode,
 * GenerateGuid or the GUID-generating constructor switches to ReadWrite, the grid reports no
 * changes and ResetChanged does nothing.
 */
using Microsoft.Win32;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Services;
using SyreVan.Translation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
	/// <summary>
	/// Shares the Grid root name, so the same XML can be read for just its GUID.
	/// </summary>
	[XmlRoot("Grid")]
	public class GridThumbnail : KeepsUnknownNodesBase
	{
		public string GridGuid { get; set; }

	}

	public class Grid : SerializableBase<Grid>
	{
		public const int MaxRows = 20;
		public const int MaxColumns = 25;

		private AutoContentCommandCollectionList _autoContentCommands;
		/// <summary>
		/// Gates change tracking: only ReadWrite lets GetHasChanged report changes and ResetChanged
		/// act.
		/// </summary>
		private AccessMode _accessMode;
		
		[DefaultValue(false)]
		public bool ComputerControl { get; set; }
		
		[DefaultValue(HorizontalAlignment.Centre)]
		public HorizontalAlignment HorizontalAlignment { get; set; }
 
        [DefaultValue(VerticalAlignment.Bottom)]
		public VerticalAlignment VerticalAlignment { get; set; }

        [DefaultValue("#FFFFFFFF")]
		public Color BackgroundColour { get; set; }
		
		public string GridGuid { get; set; }

		[XmlExternalFile("background")]
		public FileData BackgroundImage { get; set; }

		[DefaultValue(GridPredictionSource.Predictor)]
		public GridPredictionSource PredictionSource { get; set; }
        
		[DefaultValue(WebBrowserLinksSource.WebPage)]
		public WebBrowserLinksSource WebBrowserLinksSource { get; set; }
        
		public string WebBrowserLinksJavaScriptQuery { get; set; }

		[XmlArray]
		[XmlArrayItem(typeof (ColumnDefinition))]
		public ColumnDefinitionCollection ColumnDefinitions { get; set; }

		[XmlArray]
		[XmlArrayItem(typeof (RowDefinition))]
		public RowDefinitionCollection RowDefinitions { get; set; }

		[XmlArray]
		[XmlArrayItem(typeof(Command))]
		public CommandCollection Commands { get; set; }

		/// <summary>
		/// Returns the stored list without the per-cell filter that AutoContentCommands applies,
		/// including groups that no cell uses.
		/// </summary>
		public AutoContentCommandCollectionList GetUnfilteredAutoContentCommands()
		{
			return _autoContentCommands;
		}

		[XmlArray]
		[XmlArrayItem(typeof(AutoContentCommandCollection))]
		public AutoContentCommandCollectionList AutoContentCommands
		{
			get
			{
				// Builds a new filtered list on every read. With AutoContent cells of sub-type "A"
				// only, "A" groups are kept and "B" groups are dropped. Items added to the
				// returned list are not stored in the grid.
				var autoContentTypes = Cells.Where(c => c.Content.ContentType == CellType.AutoContent).Select(c => c.Content.ContentSubType).Distinct().ToList();
				return new AutoContentCommandCollectionList(_autoContentCommands.Where(a => autoContentTypes.Contains(a.AutoContentType)));
			}

			// The setter stores the whole list; every read filters it again.
			set { _autoContentCommands = value; }
		}

		[XmlArray]
		[XmlArrayItem(typeof (Cell))]
		public CellCollection Cells { get; set; }

		[XmlArray]
		[XmlArrayItem(typeof(ScanBlockAudioDescription))]
		public ScanBlockAudioDescriptionCollection ScanBlockAudioDescriptions { get; set; }

		public WordList WordList { get; set; }

		/// <summary>
		/// The default grid has 6 columns and 4 rows and no GUID.
		/// </summary>
		public Grid() : this(6, 4)
		{
		}

		public Grid(bool generateGuid, int columns, int rows)
			: this(columns, rows)
		{
			if (generateGuid)
			{
				// Set before GenerateGuid, so EnableAccessMode finds ReadWrite already in place
				// and skips ResetChanged.
				_accessMode = AccessMode.ReadWrite;
				GenerateGuid();
			}
		}

		private Grid(int columns, int rows)
		{
			// Runs before the collections are created below, so it cannot overwrite them.
			DefaultValueHelper.SetAllPropertiesToDefaultAttributes(this);

			ColumnDefinitions = new ColumnDefinitionCollection(columns);
			RowDefinitions = new RowDefinitionCollection(rows);
            Commands = new CommandCollection();
			Cells = new CellCollection();
			WordList = new WordList();
			// Goes through the setter, which fills the field that GetCommandCollections and
			// GetUnfilteredAutoContentCommands read directly.
			AutoContentCommands = new AutoContentCommandCollectionList();
			ScanBlockAudioDescriptions = new ScanBlockAudioDescriptionCollection();
		}

		public void GenerateGuid()
		{
			// Switches to ReadWrite first; if the mode changes, ResetChanged runs before GridGuid
			// is assigned.
			EnableAccessMode(AccessMode.ReadWrite);
			GridGuid = Guid.NewGuid().ToString();
		}

		public IEnumerable<GridImage> GetImages()
		{
			// Null cells are skipped. After concatenation, null images and those whose HasImage is
			// false are dropped; auto-content images come only from groups in use.
			return Cells.Where(c => c != null).SelectMany(y => y.GetImages()).
				Concat(WordList.GetImages()).
				Concat(Commands.GetImages()).
				Concat(AutoContentCommands.SelectMany(y => y.Commands.GetImages())).
				Where(x => x != null && x.HasImage);
		}

		public IEnumerable<EmbeddedFileData> GetFiles()
		{
			// Labels each file by source for the report: cell files carry their cell label, word
			// list files get a new label, and command files are combined with a label naming their
			// origin.
			return Cells.SelectMany(y => y.GetFiles()).
				Concat(WordList.GetImages().Where(x => x.File != null).Select(x => new EmbeddedFileData(x.File, StringTranslator.T("Word list", "Grid Set Report")))).
				Concat(Commands.GetFiles().Select(x=>EmbeddedFileData.Combine(x, StringTranslator.T("Grid commands", "Grid Set Report")))).
				Concat(AutoContentCommands.SelectMany(y => y.Commands.GetFiles().Select(x=>EmbeddedFileData.Combine(x, StringTranslator.T("Auto content commands", "Grid Set Report")))))
                .Where(x => x != null);
		}

		public IEnumerable<Command> GetCommands(IEnumerable<Cell> cells = null)
		{
			return GetCommandCollections(cells).SelectMany(c => c);
		}

        public IEnumerable<CommandCollection> GetCommandCollections(IEnumerable<Cell> cells = null)
        {
            // Uses the given cells, or all cells when null, and skips their hidden (null) command
            // collections. Grid commands follow, then non-empty auto-content groups that some cell
            // uses. That last check always looks at all Cells, not at the cells argument.
            return (cells ?? Cells).Select(c => c.Content.Commands).Where(c => c != null)
                .Concat(new[] { Commands })
                .Concat(_autoContentCommands.Where(a => a.Commands.Count > 0 && Cells.Any(c => (c.Content.ContentType == CellType.AutoContent && c.Content.ContentSubType == a.AutoContentType))).Select(x => x.Commands));
        }

		public void EnableAccessMode(AccessMode accessMode)
        {
            // Only a switch into ReadWrite does anything; asking for another mode, or for
            // ReadWrite again, changes nothing, so once set the mode stays ReadWrite.
            if (accessMode == AccessMode.ReadWrite && _accessMode != AccessMode.ReadWrite)
            {
                _accessMode = accessMode;
                ResetChanged();
            }
        }
		// Only need to override the following methods because both of them
		// check to mark a grid file as "dirty"
		protected override bool GetHasChanged()
		{
			// Outside ReadWrite the grid reports no change, whatever the base has tracked.
			return _accessMode == AccessMode.ReadWrite && base.GetHasChanged();
		}

		public override void ResetChanged()
		{
			if (_accessMode == AccessMode.ReadWrite)
			{
				base.ResetChanged();
			}
		}
	}
}
