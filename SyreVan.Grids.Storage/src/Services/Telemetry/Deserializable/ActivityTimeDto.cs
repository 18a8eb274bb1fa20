/*
 * Holds a start and end time; Length is their difference.
 */
using System;

namespace SyreVan.Grids.Storage.Services.Telemetry.Deserializable
{
    public class ActivityTimeDto
    {
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        /// <summary>
        /// Negative when EndDateTime precedes StartDateTime.
        /// </summary>
        public TimeSpan Length => EndDateTime - StartDateTime;
    }
}
