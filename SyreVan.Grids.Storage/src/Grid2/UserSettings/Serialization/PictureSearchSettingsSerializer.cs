/*
 * Stores picture search keys as numbered children picturesearch1 to picturesearch99 of the
 * pictures element. Reading gathers them into PictureSearchKeys in number order.
 */
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Grid2.UserSettings.Serialization
{
	internal class PictureSearchSettingsSerializer : StorageSerializerBase<PictureSearchSettings>
	{
		#region Constants
		private static class XmlConstants
		{
			#region Attributes
			public const string PictureSearchPrefix = "picturesearch";
			#endregion
		}
		#endregion
		#region Properties
		public override string ElementName => "pictures";
		#endregion
		#region Methods
		protected override PictureSearchSettings DeserializeInternal(XElement element)
		{
			PictureSearchSettings pictureSearch = new PictureSearchSettings();
			for (int i = 1; i < 100; i++)
			{
				string pictureKey = element.GetElementStringValue(XmlConstants.PictureSearchPrefix + i.ToString(), string.Empty);
				// Empty or missing numbers are skipped, so gaps close up. For example,
				// picturesearch1 "a" and picturesearch3 "b" give the list a, b, which is then
				// written back as picturesearch1 and picturesearch2.
				if (!string.IsNullOrEmpty(pictureKey))
				{
					pictureSearch.PictureSearchKeys.Add(pictureKey);
				}
			}
			return pictureSearch;
		}

		protected override void SerializeInternal(PictureSearchSettings value, XElement element)
		{
			// Old numbered children are removed first. Otherwise, going from three keys to two
			// would leave picturesearch3 in place to be read again.
			for (int i = 1; i < 100; i++)
			{
				XElement pictureSearchElement = element.Element(XmlConstants.PictureSearchPrefix + i.ToString());
				if (pictureSearchElement != null)
				{
					pictureSearchElement.Remove();
				}
			}

			int num = 1;
			foreach (string pictureSearchKey in value.PictureSearchKeys)
			{
				// num++ is postfix, so the first key is written as picturesearch1.
				element.ReplaceElementValue(XmlConstants.PictureSearchPrefix + num++, pictureSearchKey);
			}
		}
		#endregion
	}
}
