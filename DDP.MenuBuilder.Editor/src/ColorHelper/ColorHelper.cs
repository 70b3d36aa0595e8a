/*
 * Packs r, g and b into one UInt32, red in the lowest byte and blue in the third; each input is
 * cut to its low byte.
 */
using System;

namespace Callalor.DDP.DDPMenuEditor.ColorHelper
{
    public class ColorHelper
    {
        public static UInt32 RGB(int r, int g, int b)
        {
            return (UInt32)((Byte)r | ((Byte)g << 8) | ((Byte)b << 16));
        }
    }
}
