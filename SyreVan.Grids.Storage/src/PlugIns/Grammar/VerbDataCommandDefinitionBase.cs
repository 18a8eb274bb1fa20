/*
 * Base for verb commands that carry the whole verb state: it declares ten fixed parameters, an
 * enum verb part plus nine strings, then appends any extra ones a subclass adds. Static Get and
 * Set helpers read and write each parameter by key, and GetVerbState gathers them all into one
 * VerbState. Reading the verb part also writes: legacy Infinitive and Gerund values are rewritten
 * in the dictionary to VerbPhrase plus a participle string, so later reads see the new form.
 * Subclasses supply only DefaultVerbPart and, if needed, VerbParameterDefinitions.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Text.TextProcessing.Grammar;

namespace SyreVan.Grids.Storage.PlugIns.Grammar
{
	public abstract class VerbDataCommandDefinitionBase : CommandDefinition
	{
		/// <summary>
		/// Internal, so other code in this assembly can refer to the same keys; each must match the
		/// name used in ParameterDefinitions.
		/// </summary>
		internal const string VerbPartParameterKey = "verbpart";
		internal const string AspectParameterKey = "aspect";
		internal const string PersonParameterKey = "person";
		internal const string NumberParameterKey = "number";
		internal const string GenderParameterKey = "gender";
		internal const string TimeParameterKey = "time";
		internal const string MoodParameterKey = "mood";
		internal const string VoiceParameterKey = "voice";
		internal const string PolarityParameterKey = "polarity";
		internal const string ParticipleParameterKey = "participle";

		public static VerbPart GetVerbPart(ParameterDictionary parameters)
		{
			// Unboxing cast: the stored object must be a VerbPart or the cast throws
			// InvalidCastException, and a null value throws NullReferenceException.
			VerbPart verbPart = (VerbPart)parameters[VerbPartParameterKey].Value;
			switch (verbPart)
			{
				// re-build the legacy parameters for infinitive and gerund to use the participle state param:
				case VerbPart.Infinitive:
					// Writes back to the dictionary before returning, so a stored Infinitive
					// becomes VerbPhrase with participle "infinitive"; the next call finds
					// VerbPhrase and returns it unchanged.
					VerbDataCommandDefinitionBase.SetVerbPart(parameters, VerbPart.VerbPhrase);
					VerbDataCommandDefinitionBase.SetParticiple(parameters, "infinitive");
					return VerbPart.VerbPhrase;
				case VerbPart.Gerund:
					VerbDataCommandDefinitionBase.SetVerbPart(parameters, VerbPart.VerbPhrase);
					VerbDataCommandDefinitionBase.SetParticiple(parameters, "gerund");
					return VerbPart.VerbPhrase;
			}
			// Every other part, VerbPhrase included, is returned as stored, with no write.
			return verbPart;
		}
		public static void SetVerbPart(ParameterDictionary parameters, VerbPart value)
		{
			parameters[VerbPartParameterKey].Value = value;
		}
		
		public static string GetAspect(ParameterDictionary parameters)
		{
			return (string)parameters[AspectParameterKey].Value;
		}

		public static void SetAspect(ParameterDictionary parameters, string value)
		{
			parameters[AspectParameterKey].Value = value;
		}

		public static string GetPerson(ParameterDictionary parameters)
		{
			return (string)parameters[PersonParameterKey].Value;
		}

		public static void SetPerson(ParameterDictionary parameters, string value)
		{
			parameters[PersonParameterKey].Value = value;
		}

		public static string GetNumber(ParameterDictionary parameters)
		{
			return (string)parameters[NumberParameterKey].Value;
		}

		public static void SetNumber(ParameterDictionary parameters, string value)
		{
			parameters[NumberParameterKey].Value = value;
		}

		public static string GetGender(ParameterDictionary parameters)
		{
			return (string)parameters[GenderParameterKey].Value;
		}

		public static void SetGender(ParameterDictionary parameters, string value)
		{
			parameters[GenderParameterKey].Value = value;
		}

		public static string GetTime(ParameterDictionary parameters)
		{
			return (string)parameters[TimeParameterKey].Value;
		}

		public static void SetTime(ParameterDictionary parameters, string value)
		{
			parameters[TimeParameterKey].Value = value;
		}


		public static string GetMood(ParameterDictionary parameters)
		{
			return (string)parameters[MoodParameterKey].Value;
		}

		public static void SetMood(ParameterDictionary parameters, string value)
		{
			parameters[MoodParameterKey].Value = value;
		}

		public static string GetVoice(ParameterDictionary parameters)
		{
			return (string)parameters[VoiceParameterKey].Value;
		}

		public static void SetVoice(ParameterDictionary parameters, string value)
		{
			parameters[VoiceParameterKey].Value = value;
		}

		public static string GetPolarity(ParameterDictionary parameters)
		{
			return (string)parameters[PolarityParameterKey].Value;
		}

		public static void SetPolarity(ParameterDictionary parameters, string value)
		{
			parameters[PolarityParameterKey].Value = value;
		}

		public static string GetParticiple(ParameterDictionary parameters)
		{
			return (string)parameters[ParticipleParameterKey].Value;
		}

		public static void SetParticiple(ParameterDictionary parameters, string value)
		{
			parameters[ParticipleParameterKey].Value = value;
		}

		public static VerbState GetVerbState(ParameterDictionary parameters)
		{
			// Object initializers run in the order written, so GetVerbPart runs first and finishes
			// any legacy rewrite before GetParticiple reads. For example, a stored Gerund with an
			// empty participle yields VerbPart VerbPhrase and ParticipleType "gerund".
			return new VerbState()
			{
				VerbPart = GetVerbPart(parameters),
				Person = GetPerson(parameters),
				Number = GetNumber(parameters),
				Gender = GetGender(parameters),
				Aspect = GetAspect(parameters),
				Time = GetTime(parameters),
				Mood = GetMood(parameters),
				Voice = GetVoice(parameters),
				Polarity = GetPolarity(parameters),
				ParticipleType = GetParticiple(parameters)
			};
		}

		/// <summary>
		/// Supplies the default for the verbpart parameter; SetVerbCellStateCommandDefinition
		/// returns VerbPart.Verb.
		/// </summary>
		protected abstract VerbPart DefaultVerbPart { get; }

		/// <summary>
		/// Sealed, so every subclass exposes the same ten parameters in this order, with its own
		/// additions only after them.
		/// </summary>
		public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
		{
			get
			{
				// Read lazily: DefaultVerbPart is fetched each time the sequence is enumerated,
				// not when the property is first accessed.
				yield return new EnumParameterDefinition<VerbPart>(VerbPartParameterKey, DefaultVerbPart, null);
				yield return new StringParameterDefinition(AspectParameterKey, string.Empty);
				yield return new StringParameterDefinition(PersonParameterKey, string.Empty);
				yield return new StringParameterDefinition(NumberParameterKey, string.Empty);
				yield return new StringParameterDefinition(GenderParameterKey, string.Empty);
				yield return new StringParameterDefinition(TimeParameterKey, string.Empty);
				yield return new StringParameterDefinition(MoodParameterKey, string.Empty);
				yield return new StringParameterDefinition(VoiceParameterKey, string.Empty);
				yield return new StringParameterDefinition(PolarityParameterKey, string.Empty);
				yield return new StringParameterDefinition(ParticipleParameterKey, string.Empty);

				// Extra parameters from the subclass follow the fixed ten, in their own order.
				foreach (ParameterDefinition param in VerbParameterDefinitions)
					yield return param;
			}
		}

		/// <summary>
		/// Defines additional parameters for custom Verb component.
		/// </summary>
		protected virtual IEnumerable<ParameterDefinition> VerbParameterDefinitions
		{
			// Empty by default, so a subclass that does not override this gets just the ten fixed
			// parameters.
			get { return Enumerable.Empty<ParameterDefinition>(); }
		}

		protected VerbDataCommandDefinitionBase()
		{
		}
	}
}
