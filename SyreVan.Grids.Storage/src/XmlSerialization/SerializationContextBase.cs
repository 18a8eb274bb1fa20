/*
 * Tracks a stack of path components that prefix external file names for both context types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SyreVan.Grids.Storage.XmlSerialization;

public class SerializationContextBase
{
    public Stack<string> PathComponents { get; private set; }

    public SerializationContextBase()
    {
        PathComponents = new Stack<string>();
    }

    /// <summary>
    /// A Stack enumerates newest first, so Reverse restores push order: with "Grids/" then "Home/"
    /// pushed, the suffix "img" gives "Grids/Home/img".
    /// </summary>
    internal string GetFullPath(string fileNameSuffix) =>
        string.Join(string.Empty, PathComponents.Reverse()) + fileNameSuffix;

    public void WithPathComponent(string pathComponent, Action callback)
    {
        PathComponents.Push(pathComponent);

        callback();

        PathComponents.Pop();
    }

    /// <summary>
    /// A null or empty root pushes an empty string, so the stack depth is the same either way.
    /// </summary>
    public void PushRootPathComponent(string rootFolder) =>
        PathComponents.Push(string.IsNullOrEmpty(rootFolder) ? string.Empty : rootFolder + Path.DirectorySeparatorChar);
}
