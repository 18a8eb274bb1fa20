/*
 * Marks the end of records and adds no members beyond RecordBase.
 */
namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal class EofRecord : RecordBase
    {
    }
}
