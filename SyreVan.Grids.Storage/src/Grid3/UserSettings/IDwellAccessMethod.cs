/*
 * Dwell timing: Timeout is settable, while repeat selection is read-only.
 */
using System;
using Newtonsoft.Json;

namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public interface IDwellAccessMethod
{
    TimeSpan Timeout { get; set; }
    bool AllowRepeatSelections { get; }
}
