// Namespaces that files of this part import and that hold no types of their own here.
namespace SyreVan.Text.Symbols { }
namespace SyreVan.Text.Globalization { }
namespace SyreVan.Text.Packaging { }
namespace SyreVan.Text.Controls.Media.TextEffects { }
