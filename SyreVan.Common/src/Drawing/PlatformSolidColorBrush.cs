using SyreVan.Common;

namespace SyreVan.Drawing
{
    /// <summary>A brush of one colour.</summary>
    public sealed partial class PlatformSolidColorBrush : PlatformBrush
    {
        private Color _color;

        public PlatformSolidColorBrush(Color color)
        {
            _color = color;
        }

        public Color Color
        {
            get => _color;
            set
            {
                CheckNotFrozen();
                _color = value;
                OnColorChanged();
            }
        }

        /// <summary>Lets a platform that draws for real follow the colour.</summary>
        partial void OnColorChanged();

        public override string ToString() => _color.ToString();
    }
}
