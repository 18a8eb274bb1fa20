/*
 * A native I/O failure after which the driver handle can no longer be used.
 */
using System;

namespace SyreVan.GridPhone.HandsFreeProfileDriver
{
    public class NativeIoErrorException : Exception
    {
        public NativeIoErrorException(string msg) : base(msg)
        {
            Msg = msg;
        }

        public string Msg { get; }
    }
}
