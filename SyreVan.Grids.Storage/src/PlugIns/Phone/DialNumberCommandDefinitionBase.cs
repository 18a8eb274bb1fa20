/*
 * Base for the digit keys: it passes no image, so the base uses "<digit>.wmf", gives the cell an
 * empty caption and speaks the translated digit name, such as "Seven".
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Phone;
public abstract class DialNumberCommandDefinitionBase : DialCommandDefinitionBase
{
    protected DialNumberCommandDefinitionBase(string keyName, char keyCharacter)
        : base(keyName, keyCharacter, null)
    {
    }

    public override string CellCaption => string.Empty;

    public override string GetAudioDescription(ParameterDictionary parameters)
    {
        return DisplayName;
    }
}
