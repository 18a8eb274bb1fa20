/*
 * Carries a single count of print jobs.
 */
namespace SyreVan.Grids.Storage.Services.Telemetry.Deserializable
{
    public class PrintJobsDto
    {
        public int NumberOfPrintJobs { get; set; }
    }
}
