/*
 * Icon sizes whose hex values equal the pixel size, 0x30 being 48; the later names are aliases.
 */
namespace MelmeNix.Application.Model
{ 
    using System;

    [Flags]
    public enum DtmIconSizes
    {
        Size16 = 0x10,
        Size32 = 0x20,
        /// <summary>
        /// Because of [Flags], HasFlag(Size16) is true for Size48, as 0x30 holds bit 0x10.
        /// </summary>
        Size48 = 0x30,
        Size64 = 0x40,
        Size96 = 0x60,
        Size128 = 0x80,
        // The names the views and plug-ins use.
        Size16x16 = Size16,
        Size32x32 = Size32,
        _32X32 = Size32,
        _48X48 = Size48,
        _64X64 = Size64,
        _96X96 = Size96,
        _128X128 = Size128,
        Small = Size16
    }
}
