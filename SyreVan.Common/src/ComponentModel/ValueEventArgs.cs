/*
 * Event data holding one value, fixed at construction.
 */
using System;

namespace SyreVan.ComponentModel
{
    public class ValueEventArgs<T> : EventArgs
    {
        public ValueEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
