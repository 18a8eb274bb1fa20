/*
 * Holds one utterance's counts, language, grid set, construction time and activation tallies.
 */
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.Services.Telemetry.Deserializable
{
    public class UtteranceDto
    {
        public int WordCount { get; set; }
        public int CharacterCount { get; set; }
        public string Language { get; set; }
        public string GridSetName { get; set; }
        public TimeSpan UtteranceContructionTime { get; set; }
        /// <summary>
        /// When filled through the manager's aggregation, each list holds at most one entry per
        /// command type or access type.
        /// </summary>
        public List<CommandActivationDto> ActivationsByCommand { get; set; }
        public List<ActivationTypeDto> ActivationsByAccess { get; set; }
    }
}
