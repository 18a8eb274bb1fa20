/*
 * Holds what a cell shows: its type and sub-types, optional parameters, style, commands, and
 * caption with image. The fields always keep the stored commands and caption, but the getters hide
 * them. Commands reads as null for AutoContent and Workspace cells, and CaptionAndImage reads as
 * null for AutoContent cells. Changing ContentType back therefore shows the stored values again.
 */
using System;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Services;
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
	public class CellContentModel : KeepsUnknownNodesBase
	{
		private CommandCollection _commands;
		private CaptionAndImageCellContent _captionAndImage;

		public CellType ContentType { get; set; }

		public string ContentSubType { get; set; }

		public string ContentSubSubType { get; set; }

		public CellParameters Parameters { get; set; }

		[XmlArray]
		[XmlArrayItem(typeof(Command))]
		public CommandCollection Commands
		{
			get { return (ContentType == CellType.AutoContent || ContentType == CellType.Workspace) ? null : _commands; }
			set { _commands = value; }
		}

		public CaptionAndImageCellContent CaptionAndImage
		{
			get { return ContentType == CellType.AutoContent ? null : _captionAndImage; }
			set { _captionAndImage = value; }
		}

		public StyleCellContent Style { get; set; }

		/// <summary>
		/// The default is a Normal cell with an empty caption, an empty style and no commands, no
		/// sub-type and no parameters.
		/// </summary>
		public CellContentModel() : this(CellType.Normal, null, null, new CaptionAndImageCellContent(), null, new CommandCollection())
		{ }

		public CellContentModel(CellType contentType, string contentSubType, string contentSubSubType = null) : this(contentType, contentSubType, contentSubSubType, new CaptionAndImageCellContent(), null, new CommandCollection())
		{
			// Every non-Normal type needs a sub-type. For example, an AutoContent cell with an
			// empty sub-type throws, after the chained constructor has already run.
			if (contentType != CellType.Normal && string.IsNullOrEmpty(contentSubType))
			{
				throw new ArgumentNullException();
			}
		}

		public CellContentModel(CellType contentType, string contentSubType, string contentSubSubType, CaptionAndImageCellContent captionAndImageContent, StyleCellContent styleContent, CommandCollection commandsContent, CellParameters cellParameters = null)
		{
			ContentType = contentType;
			ContentSubType = contentSubType;
			ContentSubSubType = contentSubSubType;
			// The setters write the fields unconditionally, so these values are kept even for
			// types whose getters hide them.
			CaptionAndImage = captionAndImageContent;
			// This constructor never leaves Style null; a missing style becomes an empty one.
			Style = styleContent ?? new StyleCellContent();
			Commands = commandsContent;
			Parameters = cellParameters;
		}
	}
}
