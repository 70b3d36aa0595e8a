namespace MelmeNix.Application.Model
{ 
    using System;

    /// <summary>
    /// The values are pixel sizes in hex, not single bits: Size48 is 0x30, which equals Size16 |
    /// Size32, so combined flags cannot be told apart from Size48.
    /// </summary>
    [Flags]
    public enum DtmIconSizes
    {
        Size16 = 0x10,
        Size32 = 0x20,
        Size48 = 0x30,
        Size64 = 0x40,
        Size96 = 0x60,
        Size128 = 0x80,
    }
}
