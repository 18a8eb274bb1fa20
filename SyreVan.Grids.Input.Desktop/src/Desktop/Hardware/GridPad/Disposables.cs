/*
 * Makes the protected AddDisposable public and returns the registered child to the caller.
 */
using System;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Input.Desktop.Hardware.GridPad
{
    public class Disposables : DisposableBase
    {
        public T AddDisposableChild<T>(T disposable) where T: class, IDisposable => base.AddDisposable(disposable);
    }
}
