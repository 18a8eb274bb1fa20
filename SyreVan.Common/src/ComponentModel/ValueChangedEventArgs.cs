/*
 * Event data holding a value before and after a change, fixed at construction.
 */
using System;

namespace SyreVan.ComponentModel
{
    public class ValueChangedEventArgs<T> : EventArgs
    {
        public ValueChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; }

        public T NewValue { get; }
    }
}
