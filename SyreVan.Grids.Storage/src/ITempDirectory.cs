/*
 * A disposable handle exposing a directory path; IDataStore.CreateTempDirectory returns one.
 */
using System;

namespace SyreVan.Grids.Storage
{
    public interface ITempDirectory : IDisposable
    {
        string DirectoryPath { get; }
    }
}
