/*
 * Record type with no members of its own; its inherited ProcessRecord reads and draws nothing.
 */
namespace SyreVan.Symbols.MetafileReader.Records
{
    internal class EndOfFileRecord : RecordBase
    {
    }
}
