/*
 * Counts activations of one utterance command type.
 */
namespace SyreVan.Grids.Storage.Services.Telemetry.Deserializable
{
    public class CommandActivationDto
    {
        public UtteranceCommandType CommandType { get; set; }
        public int ActivationCount { get; set; }
    }
}
