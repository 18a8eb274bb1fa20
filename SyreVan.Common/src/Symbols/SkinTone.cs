namespace SyreVan.Symbols
{
    /// <summary>
    /// The skin colour a symbol is drawn with. Default means "the user's chosen skin tone";
    /// None leaves the symbol's own colours.
    /// </summary>
    public enum SkinTone
    {
        Default = 0,
        Unspecified = Default,
        None,
        Light,
        Lighter,
        MediumLight,
        Medium,
        MediumDark,
        Dark,
        Black,
        Black2,
        Tan,
        MediumTan,
        TanBrown,
        MediumBrown,
    }
}
