/*
 * Maps prediction settings to child elements of the prediction element: eight flags and a minimum
 * length. DeserializeInternal reads each value with a typed helper and a default, and
 * SerializeInternal writes the same keys back, so both methods must keep to the keys in
 * XmlConstants.
 */
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Grid2.UserSettings.Serialization
{
	internal class PredictionSettingsSerializer : StorageSerializerBase<PredictionSettings>
	{
		#region Constants
		private static class XmlConstants
		{
			#region Attributes
			public const string LearnWords = "learnwords";
			public const string SpellCheck = "spellcheck";
			/// <summary>
			/// minlength holds MinimumLength, the only int value, read with a default of 1. Every
			/// other key is a bool.
			/// </summary>
			public const string MinLength = "minlength";
			public const string Pictures = "pictures";
			public const string OnlyPictures = "onlypictures";
			public const string IgnoreRepeats = "ignorerepeats";
			public const string DoublePrediction = "doubleprediction";
			public const string AutoComplete = "autocomplete";
			public const string Symbolise = "symbolise";
			#endregion
		}
		#endregion
		#region Properties
		public override string ElementName => "prediction";
		#endregion
		#region Methods
		protected override PredictionSettings DeserializeInternal(XElement element)
		{
			// The defaults passed here set LearnWords, SpellCheck, Pictures and Symbolise to true,
			// and OnlyPictures, IgnoreRepeats, DoublePrediction and AutoComplete to false.
			return new PredictionSettings()
			{
				LearnWords = element.GetElementBoolValue(XmlConstants.LearnWords, true),
				SpellCheck = element.GetElementBoolValue(XmlConstants.SpellCheck, true),
				MinimumLength = element.GetElementIntValue(XmlConstants.MinLength, 1),
				Pictures = element.GetElementBoolValue(XmlConstants.Pictures, true),
				OnlyPictures = element.GetElementBoolValue(XmlConstants.OnlyPictures, false),
				IgnoreRepeats = element.GetElementBoolValue(XmlConstants.IgnoreRepeats, false),
				DoublePrediction = element.GetElementBoolValue(XmlConstants.DoublePrediction, false),
				AutoComplete = element.GetElementBoolValue(XmlConstants.AutoComplete, false),
				Symbolise = element.GetElementBoolValue(XmlConstants.Symbolise, true),
			};
		}

		protected override void SerializeInternal(PredictionSettings value, XElement element)
		{
			element.ReplaceElementValue(XmlConstants.LearnWords, value.LearnWords);
			element.ReplaceElementValue(XmlConstants.SpellCheck, value.SpellCheck);
			element.ReplaceElementValue(XmlConstants.MinLength,  value.MinimumLength);
			element.ReplaceElementValue(XmlConstants.Pictures, value.Pictures);
			element.ReplaceElementValue(XmlConstants.OnlyPictures, value.OnlyPictures);
			element.ReplaceElementValue(XmlConstants.IgnoreRepeats, value.IgnoreRepeats);
			element.ReplaceElementValue(XmlConstants.DoublePrediction, value.DoublePrediction);
			element.ReplaceElementValue(XmlConstants.AutoComplete, value.AutoComplete);
			element.ReplaceElementValue(XmlConstants.Symbolise, value.Symbolise);
		}
		#endregion
	}
}
