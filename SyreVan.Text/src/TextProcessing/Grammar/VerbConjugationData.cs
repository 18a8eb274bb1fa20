/*
 * Holds the XML-serialized model of verbs, their conjugation rules and the configuration, plus the
 * code that turns wildcard-bearing entries into concrete dimension combinations. Parts carry eight
 * grammatical dimensions, where "*" means any value. VerbDataExpander replaces each "*" with the
 * configured values, except where a VerbWildCard entry for the part's mood and time says that
 * dimension stays "*". VerbDataLoader.ExpandVerbData must run after deserialization: it indexes
 * each rule's expanded conjugations, builds VerbConfig.PartPermutations in the same wildcard
 * shape, links verbs to rules and fills in missing participles. Verb.GetForm then calls
 * ExpandConjugations, which fills in conjugations from rules once per verb and keeps them on the
 * verb.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace SyreVan.Text.TextProcessing.Grammar
{
	/// <summary>
	/// A rule set that Verb.RuleId refers to through Id. ConjugationRules keep their wildcards as
	/// loaded, apart from in-place changes made during expansion. ExpandedConjugationRules is the
	/// lookup built from them by VerbDataLoader.ExpandRulesData and stays null until that runs.
	/// </summary>
	public class VerbRulesData
	{
		public string Id { get; set; }
		public string Description { get; set; }
		[XmlArray("placeholders"), XmlArrayItem("placeholder")]
		public List<string> Placeholders { get; set; }
		[XmlArray("participlerules"), XmlArrayItem("participlerule")]
		public List<VerbParticipleRule> ParticipleRules { get; set; }
		[XmlArray("conjugationrules"), XmlArrayItem("conjugationrule")]
		public List<VerbConjugationRule> ConjugationRules { get; set; }

		/// <summary>
		/// Keyed with PartComparer, so lookups match on the eight dimensions only. Each key has the
		/// same shape as an entry of VerbConfig.PartPermutations, so a permutation can be looked up
		/// directly.
		/// </summary>
		[XmlIgnore]
		internal Dictionary<Part, VerbConjugationRule> ExpandedConjugationRules { get; set; }

		public VerbRulesData () 
		{ 
			ParticipleRules = new List<VerbParticipleRule>();
			ConjugationRules = new List<VerbConjugationRule>();
		}
	}

	public class VerbParticipleRule
	{
		[XmlAttribute("type")]
		public string Type { get; set; }
		[XmlAttribute("value")]
		public string Value { get; set; }
	}

	[System.Diagnostics.DebuggerDisplay("{Time} {Number} {Gender} {Person} {Aspect} {Mood} {Voice} {Polarity} {Value}")]
	public class VerbConjugationRule : Part
	{
		[XmlAttribute("value")]
		public string Value { get; set; }

		/// <summary>
		/// Copies the eight dimensions and Value into a new rule, so expansion can give each clone
		/// its own dimension value; SymbolReference is not carried over.
		/// </summary>
		public override Part Clone()
		{
			return new VerbConjugationRule
			{
				Time = this.Time,
				Number = this.Number,
				Gender = this.Gender,
				Person = this.Person,
				Aspect = this.Aspect,
				Mood = this.Mood,
				Voice = this.Voice,
				Polarity = this.Polarity,
				Value = this.Value
			};
		}
	}

	public class VerbConfig
	{
		[XmlElement("options")]
		public Options Options { get; set; }
		[XmlElement("suggestconjugations")]
		public SuggestConjugations SuggestConjugations { get; set; }
		[XmlArray("wildcards"), XmlArrayItem("wildcard")]
		public VerbWildCard[] Wildcards { get; set; }
		[XmlElement("defaults")]
		public VerbState Defaults { get; set; }
		[XmlElement("resetstate")]
		public VerbState ResetState { get; set; }
		[XmlArray("participleTypes"), XmlArrayItem("participleType")]
		public string[] ParticipleTypes { get; set; }

		[XmlArray("forms"), XmlArrayItem("form")]
		public VerbState[] Forms { get; set; }

		[XmlArray("allforms"), XmlArrayItem("form")]
		public VerbSuggestion[] AllForms { get; set; }

		/// <summary>
		/// Every dimension combination to fill per verb; null until VerbDataLoader.ExpandVerbData
		/// builds it.
		/// </summary>
		[XmlIgnore]
		public List<Part> PartPermutations { get; set; }

		public VerbConfig() 
		{
			Options = new Options();
			SuggestConjugations = new SuggestConjugations();
			Defaults = new VerbState();
			ResetState = new VerbState();
			ParticipleTypes = new string[] { };
		}

		/// <summary>
		/// Takes the first entry whose mood matches exactly and whose time matches, where "*" on
		/// either side matches any time, and returns its dimensions; with no match or no Wildcards
		/// array the result is empty. For example, an entry with Time "*" matches any time asked
		/// for, while asking with time "*" matches any entry of that mood.
		/// </summary>
		public string[] GetWildCards(string mood, string time)
		{
			VerbWildCard wildcard = Wildcards == null ? null : Wildcards.FirstOrDefault(w => w.Mood == mood && (w.Time == "*" || time == "*" || w.Time == time));

			return wildcard != null ? wildcard.Dimensions : new string[] { };
		}
	}

	public class VerbSuggestion
	{
		[XmlElement("verbstate")]
		public VerbState VerbState { get; set; }

		[XmlElement("symbol")]
		public string SuggestionSymbolReference { get; set; }
	}

	public class Options
	{
		[XmlElement]
		public bool FilterAllForms { get; set; }
		[XmlElement]
		public bool FilterDuplicateSuggestions { get; set; }
		[XmlElement]
		public bool UseQuestionForm { get; set; }

		/// <summary>
		/// XmlSerializer runs this constructor before reading, so FilterDuplicateSuggestions stays
		/// true unless the XML sets it.
		/// </summary>
		public Options()
		{
			FilterDuplicateSuggestions = true;
		}
	}

	public class SuggestConjugations
	{
		[XmlArray("persons"), XmlArrayItem("person")]
		public string[] Persons { get; set; }
		[XmlArray("numbers"), XmlArrayItem("number")]
		public string[] Numbers { get; set; }
		[XmlArray("genders"), XmlArrayItem("gender")]
		public string[] Genders { get; set; }
		[XmlArray("aspects"), XmlArrayItem("aspect")]
		public string[] Aspects { get; set; }
		[XmlArray("times"), XmlArrayItem("time")]
		public string[] Times { get; set; }
		[XmlArray("moods"), XmlArrayItem("mood")]
		public string[] Moods { get; set; }
		[XmlArray("voices"), XmlArrayItem("voice")]
		public string[] Voices { get; set; }
		[XmlArray("polarities"), XmlArrayItem("polarity")]
		public string[] Polarities { get; set; }
		[XmlArray("order"), XmlArrayItem("dimension")]
		public string[] EnumerationOrder { get; set; }

		public SuggestConjugations()
		{
			// Default order used when the XML gives none.
			EnumerationOrder = VerbConstants.Dimensions.All;
		}

		internal string[] GetEnumerationOrder()
		{
			// Puts the configured dimensions first and appends any from
			// VerbConstants.Dimensions.All not already listed, so a partial order in the XML still
			// covers every dimension; a repeated name keeps its first position.
			return EnumerationOrder.Concat(VerbConstants.Dimensions.All).Distinct().ToArray();
		}

		/// <summary>
		/// Maps a lowercase dimension name to its configured values; the result is null if the XML
		/// left that list out, and an unknown name throws ArgumentOutOfRangeException.
		/// </summary>
		internal string[] GetNamedProperty(string propertyName)
		{
			switch (propertyName)
			{
				case "person":
					return Persons;
				case "number":
					return Numbers;
				case "gender":
					return Genders;
				case "time":
					return Times;
				case "aspect":
					return Aspects;
				case "mood":
					return Moods;
				case "voice":
					return Voices;
				case "polarity":
					return Polarities;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}

	/// <summary>
	/// Names the dimensions that stay "*" instead of being expanded for a given mood and time; read
	/// through VerbConfig.GetWildCards.
	/// </summary>
	public class VerbWildCard
	{
		[XmlAttribute("mood")]
		public string Mood { get; set; }
		[XmlAttribute("time")]
		public string Time { get; set; }
		[XmlElement("dimension")]
		public string[] Dimensions { get; set; }
	}

	/// <summary>
	/// Rule is set from RuleId in VerbDataLoader.ExpandVerbData and stays null when no rule has
	/// that Id. ConjugationsExpanded makes ExpandConjugations do its fill only once.
	/// </summary>
	public class Verb
	{
		[XmlAttribute("root")]
		public string Root { get; set; }

		[XmlArray("participles"), XmlArrayItem("participle")]
		public List<VerbParticiple> Participles { get; set; }

		[XmlArray("conjugations"), XmlArrayItem("conjugation")]
		public List<VerbConjugation> Conjugations { get; set; }

		[XmlAttribute("ruleid")]
		public string RuleId { get; set; }

		[XmlIgnore]
		public VerbRulesData Rule { get; set; }

		[XmlIgnore]
		public bool ConjugationsExpanded { get; set; }

		[XmlArray("ruleplaceholdervalues"), XmlArrayItem("ruleplaceholdervalue")]
		public List<VerbRulePlaceholderValue> RulePlaceholderValues { get; set; }

		[XmlElement("followedby")]
		public VerbState FollowedBy { get; set; }

		public Verb() 
		{
			Participles = new List<VerbParticiple>();
			Conjugations = new List<VerbConjugation>();
		}

		public string GetParticiple(string participleType)
		{
			// SingleOrDefault throws InvalidOperationException if two participles share a type; an
			// absent type yields an empty string, not null.
			var participle = Participles.SingleOrDefault(p => p.Type == participleType);

			return participle != null ? participle.Value : string.Empty;
		}

		/// <summary>
		/// Resolves a requested form to text and reports the symbol to use with it. Root and
		/// Participle take the symbol from the request itself; Conjugation takes it from the stored
		/// part that matched.
		/// </summary>
		internal string GetForm(VerbState form, VerbConfig config, out string symbolReference)
		{
			switch (form.VerbPart)
			{
				case VerbPart.Root:
					symbolReference = form.SymbolReference;
					return this.Root;
				case VerbPart.Conjugation:
					// Expands the verb's conjugations on first use, then matches with
					// IsConjugationFor, which honours "*". The request must narrow down to parts
					// of a single conjugation: if it matches parts in two conjugations with
					// different text, SingleOrDefault throws.
					VerbConjugation conjugation = VerbDataLoader.ExpandConjugations(this, config).SingleOrDefault(f => f.Parts.Any(p => p.IsConjugationFor(form)));
					if (conjugation == null)
					{
						symbolReference = null;
						return string.Empty;
					}
					else
					{
						// Cannot be null, because the outer match guarantees at least one part
						// fits; if several parts of this conjugation fit, SingleOrDefault throws.
						symbolReference = conjugation.Parts.SingleOrDefault(f => f.IsConjugationFor(form)).SymbolReference;
						return conjugation.Value;
					}
				case VerbPart.Participle:
					symbolReference = form.SymbolReference;
					return GetParticiple(form.ParticipleType);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}

	public class VerbRulePlaceholderValue
	{
		[XmlAttribute("placeholder")]
		public string Placeholder { get; set; }
		[XmlAttribute("value")]
		public string Value { get; set; }
	}

	public class VerbParticiple
	{
		[XmlAttribute("type")]
		public string Type { get; set; }
		[XmlAttribute("value")]
		public string Value { get; set; }
	}

	[System.Diagnostics.DebuggerDisplay("{Value} = {Parts.Count}")]
	public class VerbConjugation
	{
		[XmlIgnore]
		public string Value { get { return XmlRawValue == null ? null : XmlRawValue.TrimEnd(); } set { XmlRawValue = value; } }
		[XmlAttribute("value")]
		public string XmlRawValue { get; set; }
		[XmlElement("part")]
		public List<Part> Parts { get; set; }

		public VerbConjugation()
		{
			Parts = new List<Part>();
		}
	}

	/// <summary>
	/// One combination of eight grammatical dimensions plus the symbol to show for it. "*" in a
	/// dimension means any value in IsConjugationFor, and marks a dimension that VerbDataExpander
	/// either expands or keeps.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{Time} {Number} {Gender} {Person} {Aspect} {Mood} {Voice} {Polarity} {SymbolReference}")]
	public class Part
	{
		[XmlAttribute("time")]
		public string Time { get; set; }
		[XmlAttribute("number")]
		public string Number { get; set; }
		[XmlAttribute("gender")]
		public string Gender { get; set; }
		[XmlAttribute("person")]
		public string Person { get; set; }
		[XmlAttribute("aspect")]
		public string Aspect { get; set; }
		[XmlAttribute("mood")]
		public string Mood { get; set; }
		[XmlAttribute("voice")]
		public string Voice { get; set; }
		[XmlAttribute("polarity")]
		public string Polarity { get; set; }
		[XmlAttribute("symbol")]
		public string SymbolReference { get; set; }

		/// <summary>
		/// Subclasses override this so that expansion clones keep their extra data.
		/// </summary>
		public virtual Part Clone()
		{
			return new Part
			{
				Time = this.Time,
				Number = this.Number,
				Gender = this.Gender,
				Person = this.Person,
				Aspect = this.Aspect,
				Mood = this.Mood,
				Voice = this.Voice,
				Polarity = this.Polarity,
				SymbolReference = this.SymbolReference
			};
		}

		/// <summary>
		/// Compares dimension by dimension, where "*" on either side matches anything and
		/// SymbolReference is ignored; the test is symmetric. For example, Person "*" with Number
		/// "pl" matches Person "p1" with Number "pl" but not Number "sg".
		/// </summary>
		public bool IsConjugationFor(Part other)
		{
			return 
				(this.Person == other.Person || this.Person == "*" || other.Person == "*" ) &&
				(this.Number == other.Number || this.Number == "*" || other.Number == "*" ) &&
				(this.Gender == other.Gender || this.Gender == "*" || other.Gender == "*" ) &&
				(this.Time == other.Time || this.Time == "*" || other.Time == "*" ) && 
				(this.Aspect == other.Aspect || this.Aspect == "*" || other.Aspect == "*" ) &&
				(this.Mood == other.Mood || this.Mood == "*" || other.Mood == "*" ) &&
				(this.Voice == other.Voice || this.Voice == "*" || other.Voice == "*" ) &&
				(this.Polarity == other.Polarity || this.Polarity == "*" || other.Polarity == "*");
		}

		/// <summary>
		/// Unknown names throw ArgumentOutOfRangeException, the same as
		/// SuggestConjugations.GetNamedProperty.
		/// </summary>
		internal string GetNamedProperty(string propertyName)
		{
			switch (propertyName)
			{
				case "person":
					return Person;
				case "number":
					return Number;
				case "gender":
					return Gender;
				case "time":
					return Time;
				case "aspect":
					return Aspect;
				case "mood":
					return Mood;
				case "voice":
					return Voice;
				case "polarity":
					return Polarity;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}

	/// <summary>
	/// Exact equality on the eight dimensions, with "*" treated as an ordinary string and
	/// SymbolReference ignored. It is used to index expanded rules and to test which permutations a
	/// verb already has.
	/// </summary>
	class PartComparer : IEqualityComparer<Part>
	{
		public bool Equals(Part x, Part y)
		{
			return
				   x.Person == y.Person
				&& x.Number == y.Number
				&& x.Gender == y.Gender
				&& x.Time == y.Time
				&& x.Aspect == y.Aspect
				&& x.Mood == y.Mood
				&& x.Voice == y.Voice
				&& x.Polarity == y.Polarity;
		}

		public int GetHashCode(Part obj)
		{
			// Hashes the concatenated values. Null concatenates as empty, so null and empty hash
			// alike, but Equals still tells them apart; different splits such as "ab"+"c" and
			// "a"+"bc" only share a hash bucket.
			return (obj.Person + obj.Number + obj.Gender + obj.Time + obj.Aspect + obj.Mood + obj.Voice + obj.Polarity).GetHashCode();
		}
	}

	public static class VerbDataExpander
	{
		/// <summary>
		/// Replaces each conjugation's Parts with the expanded list. Parts that needed no change
		/// stay the same instances, and parts reduced to "*" are changed in place.
		/// </summary>
		public static void ExpandWildcards(VerbConfig config, List<VerbConjugation> verbConjugations)
		{
			foreach (var conjugation in verbConjugations)
			{
				conjugation.Parts = ExpandWildcards(config, conjugation.Parts);
			}
		}

		/// <summary>
		/// Expands one dimension per pass. Mood goes first and time second, because the wildcard
		/// lookups in the later passes key on a concrete mood and time. Each pass multiplies a part
		/// by its configured values: a part with "*" in person and number, with three persons and
		/// two numbers, becomes six parts.
		/// </summary>
		internal static List<T> ExpandWildcards<T>(VerbConfig config, IEnumerable<T> verbParts) where T : Part
		{
			List<T> partsAfterWilcards = ExpandMoods(config, verbParts);
			partsAfterWilcards = ExpandTimes(config, partsAfterWilcards);
			partsAfterWilcards = ExpandAspects(config, partsAfterWilcards);
			partsAfterWilcards = ExpandPersons(config, partsAfterWilcards);
			partsAfterWilcards = ExpandNumbers(config, partsAfterWilcards);
			partsAfterWilcards = ExpandGenders(config, partsAfterWilcards);
			partsAfterWilcards = ExpandPolarities(config, partsAfterWilcards);
			partsAfterWilcards = ExpandVoices(config, partsAfterWilcards);
			return partsAfterWilcards;
		}

		private static List<T> ExpandAspects<T>(VerbConfig config, IEnumerable<T> verbParts) where T : Part
		{
			List<T> partsAfterAspects = new List<T>();
			foreach (var part in verbParts)
			{
				// A dimension declared as a wildcard for this mood and time is set to "*" on the
				// existing instance. Even a concrete aspect is collapsed this way, and the part is
				// not cloned.
				if (config.GetWildCards(part.Mood, part.Time).Contains("aspect"))
				{
					part.Aspect = "*";
					partsAfterAspects.Add(part);
				}
				else if (part.Aspect == "*")
				{
					// Each configured aspect gets its own clone; an empty list drops the part
					// entirely.
					foreach (var dimensionProportions in config.SuggestConjugations.Aspects)
					{
						T newPart = (T)part.Clone();
						newPart.Aspect = dimensionProportions;
						partsAfterAspects.Add(newPart);
					}
				}
				else
				{
					partsAfterAspects.Add(part);
				}
			}
			return partsAfterAspects;
		}

		private static List<T> ExpandMoods<T>(VerbConfig config, IEnumerable<T> verbParts) where T : Part
		{
			List<T> partsAfterMoods = new List<T>();
			foreach (var part in verbParts)
			{
				// Mood is always expanded, because no wildcard entry is checked here to keep it as
				// "*".
				if (part.Mood == "*")
				{
					foreach (var dimensionProportions in config.SuggestConjugations.Moods)
					{
						T newPart = (T)part.Clone();
						newPart.Mood = dimensionProportions;
						partsAfterMoods.Add(newPart);
					}
				}
				else
				{
					partsAfterMoods.Add(part);
				}
			}
			return partsAfterMoods;
		}

		private static List<T> ExpandPersons<T>(VerbConfig config, IEnumerable<T> verbParts) where T : Part
		{
			List<T> partsAfterPersons = new List<T>();
			foreach (var part in verbParts)
			{
				// Persons, like numbers and voices, are always expanded; no wildcard entry is
				// checked for them.
				if (part.Person == "*")
				{
					foreach (var dimensionProportions in config.SuggestConjugations.Persons)
					{
						T newPart = (T)part.Clone();
						newPart.Person = dimensionProportions;
						partsAfterPersons.Add(newPart);
					}
				}
				else
				{
					partsAfterPersons.Add(part);
				}
			}
			return partsAfterPersons;
		}
		
		private static List<T> ExpandNumbers<T>(VerbConfig config, IEnumerable<T> verbParts) where T : Part
		{
			List<T> partsAfterNumbers = new List<T>();
			foreach (var part in verbParts)
			{
				if (part.Number == "*")
				{
					foreach (var dimensionProportions in config.SuggestConjugations.Numbers)
					{
						T newPart = (T)part.Clone();
						newPart.Number = dimensionProportions;
						partsAfterNumbers.Add(newPart);
					}
				}
				else
				{
					partsAfterNumbers.Add(part);
				}
			}
			return partsAfterNumbers;
		}

		private static List<T> ExpandGenders<T>(VerbConfig config, IEnumerable<T> verbParts) where T : Part
		{
			List<T> partsAfterGenders = new List<T>();
			foreach (var part in verbParts)
			{
				// Same collapse-or-expand rule as aspects, keyed on the mood and time fixed by the
				// earlier passes.
				if (config.GetWildCards(part.Mood, part.Time).Contains("gender"))
				{
					part.Gender = "*";
					partsAfterGenders.Add(part);
				}
				else if (part.Gender == "*")
				{
					foreach (var dimensionProportions in config.SuggestConjugations.Genders)
					{
						T newPart = (T)part.Clone();
						newPart.Gender = dimensionProportions;
						partsAfterGenders.Add(newPart);
					}
				}
				else
				{
					partsAfterGenders.Add(part);
				}
			}
			return partsAfterGenders;
		}

		private static List<T> ExpandPolarities<T>(VerbConfig config, IEnumerable<T> verbParts) where T : Part
		{
			List<T> partsAfterPolarities = new List<T>();
			foreach (var verbPart in verbParts)
			{
				// Same collapse-or-expand rule as aspects and genders.
				if (config.GetWildCards(verbPart.Mood, verbPart.Time).Contains("polarity"))
				{
					verbPart.Polarity = "*";
					partsAfterPolarities.Add(verbPart);
				}
				else if (verbPart.Polarity == "*")
				{
					foreach (var dimensionProportions in config.SuggestConjugations.Polarities)
					{
						T newPart = (T)verbPart.Clone();
						newPart.Polarity = dimensionProportions;
						partsAfterPolarities.Add(newPart);
					}
				}
				else
				{
					partsAfterPolarities.Add(verbPart);
				}
			}
			return partsAfterPolarities;
		}

		private static List<T> ExpandTimes<T>(VerbConfig config, IEnumerable<T> verbParts) where T : Part
		{
			List<T> partsAfterTimes = new List<T>();
			foreach (var verbPart in verbParts)
			{
				// Time is decided in this pass, so the lookup passes "X" as the time. Only entries
				// whose Time is "*" or literally "X" match, so a time wildcard applies to a mood
				// as a whole.
				if (config.GetWildCards(verbPart.Mood, "X").Contains("time"))
				{
					verbPart.Time = "*";
					partsAfterTimes.Add(verbPart);
				}
				else
				if (verbPart.Time == "*")
				{
					foreach (var dimensionProportions in config.SuggestConjugations.Times)
					{
						T newPart = (T)verbPart.Clone();
						newPart.Time = dimensionProportions;
						partsAfterTimes.Add(newPart);
					}
				}
				else
				{
					partsAfterTimes.Add(verbPart);
				}
			}
			return partsAfterTimes;
		}
		private static List<T> ExpandVoices<T>(VerbConfig config, IEnumerable<T> verbParts) where T : Part
		{
			List<T> partsAfterVoices = new List<T>();
			foreach (var part in verbParts)
			{
				if (part.Voice == "*")
				{
					foreach (var dimensionProportions in config.SuggestConjugations.Voices)
					{
						T newPart = (T)part.Clone();
						newPart.Voice = dimensionProportions;
						partsAfterVoices.Add(newPart);
					}
				}
				else
				{
					partsAfterVoices.Add(part);
				}
			}
			return partsAfterVoices;
		}
	}

	public static class VerbDataLoader
	{
		/// <summary>
		/// Indexes each rule's expanded conjugation rules by their dimensions; when two expanded
		/// rules have equal dimensions, the later one replaces the earlier. The expansion also
		/// rewrites wildcard dimensions of the rule's own ConjugationRules entries in place.
		/// </summary>
		public static void ExpandRulesData(IEnumerable<VerbRulesData> rules, VerbConfig config)
		{
			foreach (var rule in rules)
			{
				var expandedRules = new Dictionary<Part, VerbConjugationRule>(new PartComparer());
				var expandedConjugationRules = VerbDataExpander.ExpandWildcards(config, rule.ConjugationRules);

				foreach (var expandedConjugationRule in expandedConjugationRules)
				{
					expandedRules[expandedConjugationRule] = expandedConjugationRule;
				}

				rule.ExpandedConjugationRules = expandedRules;
			}
		}

		/// <summary>
		/// Prepares loaded data for lookups: it indexes the rules, builds the permutation list,
		/// links verbs to rules and adds missing participles. With no rules it returns at once and
		/// leaves Verbs, PartPermutations and participles untouched.
		/// </summary>
		public static void ExpandVerbData(VerbData verbData)
		{
			var rules = verbData.VerbRulesList;

			if (rules == null || !rules.Any())
			{
				return;
			}

			if (verbData.Verbs == null)
			{
				verbData.Verbs = new Verb[] { };
			}

			SuggestConjugations suggestConjugations = verbData.Config.SuggestConjugations;
			// Replaced on each call, so a second run rebuilds the permutations instead of
			// appending to them.
			verbData.Config.PartPermutations = new List<Part>();

			ExpandRulesData(rules, verbData.Config);

			// Builds the Cartesian product of dimension values, with person varying fastest, using
			// the same wildcard rules as VerbDataExpander so each permutation has the shape of an
			// expanded rule key. For example, two moods, one with a time wildcard and one with
			// three time values, give four mood-time pairs before the other dimensions multiply.
			foreach (var moodProportions in Verber.GetValuesForDimension(null, suggestConjugations.Moods))
			{
				// Passes "X" as ExpandTimes does, so the two agree on which moods keep time as
				// "*".
				string[] timesForMood = verbData.Config.GetWildCards(moodProportions, "X").Contains("time")
					? new string[] { "*" }
					: Verber.GetValuesForDimension(null, suggestConjugations.Times);
				foreach (var timesProportions in timesForMood)
				{
					// The later wildcard checks use the concrete time, or "*" when the mood
					// collapsed it.
					var wildcards = verbData.Config.GetWildCards(moodProportions, timesProportions);

					string[] pols = wildcards.Contains("polarity")
						? new string[] { "*" }
						: Verber.GetValuesForDimension(null, suggestConjugations.Polarities);
					foreach (var polarityProportions in pols)
					{
						foreach (var voiceProportions in Verber.GetValuesForDimension(null, suggestConjugations.Voices))
						{
							string[] aspects = wildcards.Contains("aspect")
								? new string[] { "*" }
								: Verber.GetValuesForDimension(null, suggestConjugations.Aspects);
							foreach (var aspectProportions in aspects)
							{
								string[] genders = wildcards.Contains("gender")
									? new string[] { "*" }
									: Verber.GetValuesForDimension(null, suggestConjugations.Genders);
								foreach (var genderProportions in genders)
								{
									foreach (var numberProportions in Verber.GetValuesForDimension(null, suggestConjugations.Numbers))
									{
										foreach (var personProportions in Verber.GetValuesForDimension(null, suggestConjugations.Persons))
										{
											verbData.Config.PartPermutations.Add(
												new Part
												{
													Aspect = aspectProportions,
													Mood = moodProportions,
													Number = numberProportions,
													Gender = genderProportions,
													Person = personProportions,
													Polarity = polarityProportions,
													Time = timesProportions,
													Voice = voiceProportions,
												});
										}
									}
								}
							}
						}
					}
				}
			}

			foreach (var verb in verbData.Verbs)
			{
				// SingleOrDefault leaves Rule null when no rule has this Id and throws if several
				// do.
				verb.Rule = verbData.VerbRulesList.SingleOrDefault(r=>r.Id==verb.RuleId);
				var participleTypes = verbData.Config.ParticipleTypes;
				foreach (var participleType in participleTypes)
				{
					// Only participle types missing from the XML are generated from the rule;
					// explicit participles are kept.
					if(verb.Participles.All(x=>x.Type != participleType))
					{
						verb.Participles.Add(new VerbParticiple{
							Type = participleType,
							Value = VerbRuleHelper.ApplyRule(verb, new VerbState
							{
								VerbPart = VerbPart.Participle,
								ParticipleType = participleType
							})
						});
					}
				}
			}
		}

		/// <summary>
		/// Runs once per verb, guarded by ConjugationsExpanded, and returns the verb's own
		/// Conjugations list with the additions. First, each unexpanded rule that no explicit part
		/// covers is applied and added. Then, only when the verb had explicit parts, every
		/// permutation still missing is added, using the matching expanded rule, or a null value
		/// when none exists.
		/// </summary>
		public static List<VerbConjugation> ExpandConjugations(Verb verb, VerbConfig config)
		{
			if (!verb.ConjugationsExpanded)
			{
				// A snapshot of the explicit parts taken before anything is added, so
				// rule-generated parts neither block later rules nor count toward the check below.
				var conjugationsPresent = verb.Conjugations.SelectMany(c => c.Parts).ToList();

				if (verb.Rule != null)
				{
					foreach (var conjugationRule in verb.Rule.ConjugationRules)
					{
						// Honours "*", so an explicit part with "*" covers every rule it overlaps.
						if (!conjugationsPresent.Any(e => e.IsConjugationFor(conjugationRule)))
						{
							string conjugatedVerb = VerbRuleHelper.ApplyRule(verb, conjugationRule.Value);
							AddVerbConjugation(verb, conjugatedVerb, new Part
												  {
													  Aspect = conjugationRule.Aspect, 
													  Mood = conjugationRule.Mood,  
													  Number = conjugationRule.Number,
													  Gender = conjugationRule.Gender,
													  Person = conjugationRule.Person, 
													  Polarity = conjugationRule.Polarity,
													  Time = conjugationRule.Time,
													  Voice = conjugationRule.Voice,
												  });
						}
					}
				}

				// A verb with no explicit conjugations relies on the rule pass alone and gets no
				// permutation fill.
				if (conjugationsPresent.Count > 0)
				{
					// Built from all parts now on the verb, including those the rule pass added,
					// and expanded to the concrete shape so exact PartComparer lookups line up
					// with PartPermutations.
					var conjugationsAlreadyAssigned = new HashSet<Part>(VerbDataExpander.ExpandWildcards(config, verb.Conjugations.SelectMany(c => c.Parts)), new PartComparer());
					foreach (var conjugationProportion in config.PartPermutations)
					{
						if (!conjugationsAlreadyAssigned.Contains(conjugationProportion))
						{
							// A permutation with no expanded rule is stored with a null value;
							// AddVerbConjugation groups all such permutations under one
							// null-valued conjugation.
							string conjugatedVerb = verb.Rule != null && verb.Rule.ExpandedConjugationRules.ContainsKey(conjugationProportion)
								? VerbRuleHelper.ApplyRule(verb, verb.Rule.ExpandedConjugationRules[conjugationProportion].Value)
								: null;
							AddVerbConjugation(verb, conjugatedVerb, conjugationProportion);
						}
					}
				}

				// Set only after both passes, so if an exception escapes above, the next call runs
				// the expansion again.
				verb.ConjugationsExpanded = true;
			}
			return verb.Conjugations;
		}

		/// <summary>
		/// Groups parts by text: the part is appended to the conjugation whose trimmed Value equals
		/// the new text, or to a new conjugation when there is none.
		/// </summary>
		private static void AddVerbConjugation(Verb verb, string conjugatedVerb, Part part)
		{
			try
			{
				// SingleOrDefault throws InvalidOperationException when two conjugations already
				// share this text; the catch logs a warning with the verb root and the text, then
				// rethrows.
				var conjugation = verb.Conjugations.SingleOrDefault(x => x.Value == conjugatedVerb);
				if (conjugation == null)
				{
					conjugation = new VerbConjugation { Value = conjugatedVerb };
					verb.Conjugations.Add(conjugation);
				}
				conjugation.Parts.Add(part);
			}
			catch (InvalidOperationException e)
			{
				Logger.Instance.WarnFormat("Duplicate verb conjugation in verbs.xml Root: {0} Conjugation: {1}: {2}", verb.Root, conjugatedVerb, e);
				throw;
			}
		}
	}
}
