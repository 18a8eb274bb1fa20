namespace SyreVan.IO
{
    /// <summary>How an archive folder is opened. Several names are used for the same mode.</summary>
    public enum ArchiveMode
    {
        /// <summary>Read only.</summary>
        Read,
        ReadOnly = Read,
        /// <summary>A new, empty archive, written only.</summary>
        Create,
        /// <summary>Written only; a folder on disk is created when missing.</summary>
        Write,
        /// <summary>Read and written.</summary>
        Update,
        ReadWrite = Update,
        Modify = Update,
        /// <summary>Update where the archive can be written, else read.</summary>
        AutoDetect,
    }
}
