/*
 * Shared base for every dialler key: each subclass passes a display name, the character it adds
 * and optionally an image, and the base builds the descriptions and symbol from those values.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;
public abstract class DialCommandDefinitionBase : PhoneCommandDefinitionsBase
{
    private readonly string _keyname;
    public char KeyCharacter { get; }
    private readonly string _imageName;
    public override string DisplayName => _keyname;
    public override string DisplayShortDescription => string.Format(StringTranslator.T("Add {0} to the phone dialler", "Phone"), KeyCharacter);
    public override string DisplayDescription => string.Format(StringTranslator.T("Add {0} to the phone number the phone dialler, or play the equivalent 'touch tone' during a phone call.", "Phone"), KeyCharacter);

    public override int SortIndex => 20;

    protected DialCommandDefinitionBase(string keyName, char keyCharacter, string imageName = null)
    {
        _keyname = keyName;
        KeyCharacter = keyCharacter;
        _imageName = imageName;
    }

    protected sealed override IEnumerable<string> GetSymbolReferences(string language)
    {
            // `??` binds looser than `+`, so with no image the name is KeyCharacter + ".wmf"; for
            // example, '8' gives "8.wmf", while a given name such as "hash.wmf" is used as it
            // stands.
            yield return _imageName ?? KeyCharacter + ".wmf";
        }
    }
