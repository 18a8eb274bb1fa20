/*
 * Maps the verbdata XML document onto objects for XmlSerializer: one root carrying version,
 * locale, config, pronoun tables, question auxiliary verbs, rule lists and the verbs themselves.
 * GetPronoun picks a pronoun from the pronoun tables by person and number.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace SyreVan.Text.TextProcessing.Grammar;

[XmlRoot("verbdata")]
public class VerbData
{
    [XmlAttribute("version")]
    public int Version { get; set; }

    [XmlAttribute("locale")]
    public string Locale { get; set; }

    [XmlElement("config")]
    public VerbConfig Config { get; set; }

    [XmlArray("pronouns")]
    [XmlArrayItem("pronounpart")]
    public PronounPartData[] Pronouns { get; set; }

    [XmlArray("questionauxiliaryverbs")]
    [XmlArrayItem("verb")]
    public AuxiliaryVerbData[] QuestionAuxiliaryVerbs { get; set; }

    [XmlArray("verbruleslist")]
    [XmlArrayItem("verbrules")]
    public List<VerbRulesData> VerbRulesList { get; set; }

    [XmlArray("verbs")]
    [XmlArrayItem("verb")]
    public Verb[] Verbs { get; set; }

    /// <summary>
    /// Static, so XmlSerializer neither reads nor writes it; it is separate from the Version
    /// attribute read from the file.
    /// </summary>
    public static int CurrentVersion = 2;

    public VerbData()
    {
        // XmlSerializer keeps these defaults for any element missing from the file, so the
        // collections are empty rather than null.
        Config = new VerbConfig();
        Pronouns = new PronounPartData[0];
        QuestionAuxiliaryVerbs = new AuxiliaryVerbData[0];
        VerbRulesList = new List<VerbRulesData>();
        Verbs = new Verb[0];
    }

    public string GetPronoun(string person, string number)
    {
        // The first match in file order wins; "*" on person or number matches any value, and
        // gender is ignored. Example: with entries (*, plural) then (first, singular),
        // first/plural picks the first entry.
        PronounPartData pronounPartData = Pronouns.FirstOrDefault((PronounPartData x) => (x.Person == "*" || x.Person == person) && (x.Number == "*" || x.Number == number));
        if (pronounPartData == null)
        {
            return null;
        }

        // An entry with no pronoun children returns null, just as no matching entry does.
        PronounData pronounData = pronounPartData.Pronouns.FirstOrDefault();
        if (pronounData == null)
        {
            return null;
        }

        return pronounData.Value;
    }
}

public class PronounPartData
{
    [XmlAttribute("person")]
    public string Person { get; set; }

    [XmlAttribute("number")]
    public string Number { get; set; }

    [XmlAttribute("gender")]
    public string Gender { get; set; }

    [XmlElement("pronoun")]
    public List<PronounData> Pronouns { get; set; }

    public PronounPartData()
    {
        Pronouns = new List<PronounData>();
    }
}

public class PronounData
{
    [XmlAttribute("value")]
    public string Value { get; set; }
}

public class AuxiliaryVerbData
{
    [XmlAttribute("value")]
    public string Value { get; set; }
}
