/*
 * Image state bit flags; Installed combines Active and Confirmed into 0x03.
 */
using System;

namespace SyreVan.EriskayLib.MCUmgr;

[Flags]
public enum ImageFlags
{
    None = 0,
    Active = 0x01,
    Confirmed = 0x02,
    Pending = 0x04,
    Permanent = 0x08,
    Installed = Active | Confirmed,
}
