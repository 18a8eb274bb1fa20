/*
 * A covariant enumerator that can also step back and peek at the previous or next item.
 */
using SyreVan.Grids.Input.Targets;
using System.Collections;

namespace SyreVan.Grids.Input.Util;

public interface IBidirectionalEnumerator<out T> : IEnumerator<T>
{
    bool MovePrevious();
    T PeekPrevious();
    T PeekNext();
}
