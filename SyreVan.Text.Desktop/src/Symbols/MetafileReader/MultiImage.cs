using System.Windows;

namespace SyreVan.Symbols.MetafileReader
{
    /// <summary>The settings of the symbols shown in an element and its children.</summary>
    public static class MultiImage
    {
        /// <summary>The skin tone that symbols of the default skin tone are shown in.</summary>
        public static readonly DependencyProperty DefaultSkinToneProperty =
            DependencyProperty.RegisterAttached("DefaultSkinTone", typeof(SkinTone), typeof(MultiImage),
                new FrameworkPropertyMetadata(SkinTone.Default, FrameworkPropertyMetadataOptions.Inherits));

        public static SkinTone GetDefaultSkinTone(DependencyObject element)
        {
            return (SkinTone)element.GetValue(DefaultSkinToneProperty);
        }

        public static void SetDefaultSkinTone(DependencyObject element, SkinTone value)
        {
            element.SetValue(DefaultSkinToneProperty, value);
        }
    }
}
