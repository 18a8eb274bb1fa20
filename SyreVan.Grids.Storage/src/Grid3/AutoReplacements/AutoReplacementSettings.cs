/*
 * Keeps a list of auto replacements, serialized as an XML array, while its base class keeps
 * unknown XML nodes. Phrase lookups hand the whole list to AutoReplacer. Change tracking is
 * manual: GetHasChanged reports only IsDirty, so code that edits the list must set that flag, and
 * ResetChanged clears it.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.TextProcessing.TextReplacement;
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.Grid3.AutoReplacements
{
	/// <summary>
	/// Settings for Auto Predict Replacements, may be only associated with a Gid at a time or all grids.
	/// </summary>
	public class AutoReplacementSettings : SerializableUnknownNodesBase<AutoReplacementSettings>, IExternalFileHierarchy, IPhraseReplacer
	{

		[XmlArray]
		[XmlArrayItem(typeof(AutoReplacement))]
		public List<AutoReplacement> AutoReplacements { get; set; }

		[XmlIgnore]
		public bool IsDirty { get; set; }

		public AutoReplacementSettings()
		{
			AutoReplacements = new List<AutoReplacement>();
		}

		/// <summary>
		/// The name is fixed and the index is ignored, so every instance gives the same path
		/// component.
		/// </summary>
		string IExternalFileHierarchy.GetPathComponent(int? index)
		{
			return "autoreplacements";
		}

		protected override bool GetHasChanged()
		{
			return IsDirty;
		}

		public override void ResetChanged()
		{
			IsDirty = false;
		}

		public TextBase GetReplacementPhrase(string original, out int lengthReplacement)
		{
			return AutoReplacer.GetReplacementPhrase(AutoReplacements, original, out lengthReplacement);
		}
	}
}
