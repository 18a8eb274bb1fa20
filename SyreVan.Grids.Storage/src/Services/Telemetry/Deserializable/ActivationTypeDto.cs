/*
 * Counts how many activations came from one access type.
 */
namespace SyreVan.Grids.Storage.Services.Telemetry.Deserializable
{
    public class ActivationTypeDto
    {
        public string ActivationType { get; set; }
        public int ActivationCount { get; set; }
    }
}
