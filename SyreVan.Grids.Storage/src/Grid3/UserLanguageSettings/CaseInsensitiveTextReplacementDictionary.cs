/*
 * Trims keys through the base rule, then lower-cases them, so " Hello " and "hello" match.
 */
namespace SyreVan.Grids.Storage.Grid3.UserLanguageSettings
{
    public class CaseInsensitiveTextReplacementDictionary : TextReplacementDictionary
    {
        public override string NormaliseKey(string text)
        {
            return base.NormaliseKey(text).ToLower();
        }
    }
}
