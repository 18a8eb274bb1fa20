/*
 * Disposable sound lookup: one sound by reference with an optional locale, all sounds of a
 * category for a required locale, and the category list.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Grid3.Framework.Locales;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech
{
  public interface ISoundLibraryService : IDisposable
  {
    SoundArchiveEntry GetSound(string reference, Locale locale = null);
    IEnumerable<SoundArchiveEntry> GetSounds(string category, Locale locale);
    IEnumerable<string> GetCategories();
  }
}
