/*
 * Runs set at once and registers reset as a dispose action; if set throws, reset is never
 * registered.
 */
using System;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Grid3.Framework
{
    public class DisposableToken : DisposableBase
    {
        public DisposableToken(Action set, Action reset)
        {
            set();
            AddDisposeAction(reset);
        }
    }
}
