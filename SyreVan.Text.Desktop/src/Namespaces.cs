// Namespaces that files of this part import and that hold no types of their own.
namespace SyreVan.Globalization { }
