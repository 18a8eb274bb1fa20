/*
 * Holds two concurrent tallies of impressions keyed by string, one for on-screen symbols and one
 * for printed symbols.
 */
using System.Collections.Concurrent;

namespace SyreVan.Grids.Storage.Services.Telemetry.Deserializable
{
    public class SymbolLibraryImpressionsDto
    {
        public ConcurrentDictionary<string, int> SymbolScreenImpressions { get; } = new ConcurrentDictionary<string, int>();

        public ConcurrentDictionary<string, int> SymbolPrintImpressions { get; } = new ConcurrentDictionary<string, int>();
    }
}
