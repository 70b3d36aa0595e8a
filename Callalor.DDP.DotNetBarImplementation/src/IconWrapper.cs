using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Imaging; 
using System.Runtime.InteropServices;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
    /// <summary>
    /// Provides access to the Icon stored by a DDP Action.
    /// </summary>
    public class IconWrapper
    {
        #region fields

        /// <summary>
        /// Storage for the given icon
        /// </summary>
        private readonly Icon _wrapped;

        /// <summary>
        /// Store icon as a byte array
        /// </summary>
        private readonly byte[] _array;

        /// <summary>
        /// Stores ico data of given icon
        /// </summary>
        private readonly IconDir _iconDir;

        /// <summary>
        /// Stores already converted image with a particular index
        /// </summary>
        private Dictionary<int, Bitmap> _bitmapCache;

        #endregion

        #region properties

        /// <summary>
        /// get the IconDirEntry collection of WrappedIcon
        /// </summary>
        public IconDirEntry[] Entries
        {
            // Null when the wrapper was built from a null icon, so callers must check before
            // indexing.
            get { return _iconDir != null ? _iconDir.Entries : null; }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Create an IconWrapper from the given icon instance.
        /// </summary>
        public IconWrapper(Icon wrapped)
        {
            // A null icon leaves every field unset; FindMatchingIndex then returns -1 and the
            // public ToBitmap(Size) returns null.
            if (wrapped == null)
            {
                return;
            }

            _wrapped = wrapped;

            // The icon is saved to a byte array so the ICO directory and raw image data can be
            // read by offset. Later pixel reads index into this array.
            MemoryStream ms = new MemoryStream();
            wrapped.Save(ms);
            _array = ms.ToArray();
            ms.Close();

            _iconDir = new IconDir();
            _iconDir.Read(_array);
        }
        #endregion

        #region private methods


        /// <summary>
        /// Finds the image of the nearest size with the highest bit depth. 
        /// </summary>
        private int FindMatchingIndex(Size requiredSize)
        {
            // A wrapper built from a null icon has no directory, so it must stop here before
            // touching _iconDir.
            if (_wrapped == null)
            {
                return -1;
            }
            // Size is chosen first, then bit depth. A 16x16 4-bit image beats a 32x32 32-bit one
            // when 16x16 is requested.
            Size nearestSize = GetNearestSize(requiredSize);

            if (nearestSize.Equals(Size.Empty))
            {
                return -1;
            }

            // -1 means no match, and callers check for it.
            int image = -1;

            for (int x = 0; x < _iconDir.Count; x++)
            {
                if (_iconDir.Entries[x].ImageSize == nearestSize)
                {
                    // The strict greater-than keeps the first entry when two entries share size
                    // and depth.
                    if (image == -1 || _iconDir.Entries[x].ColorDepth > _iconDir.Entries[image].ColorDepth)
                    {
                        image = x;
                    }
                }
            }

            return image;
        }


        /// <summary>
        /// Returns the bitmap of the given icon index
        /// </summary>
        /// <param name="selectedIndex">index of the icon</param>
        /// <returns>converted icon to bitmap</returns>
        private Bitmap ToBitmapImpl(int selectedIndex)
        {
            // The index is not range-checked here. An out-of-range value from the public
            // ToBitmap(int) throws from the array access.
            IconDirEntry selectedEntry = _iconDir.Entries[selectedIndex];

            /* Special 24bbp and 32bpp Bitmaps support 
               bit depth of the respective image is neither 4, 8, 24 nor 32 -> return default icon image
               
               in addition: 
               icon images with more than 8 bit depth slightly differ in image data structure from 
               8bit and smaller: there is no color palette, but an AND bitmask appended
            */
            if (!((selectedEntry.ColorDepth == 4) || (selectedEntry.ColorDepth == 8) || (selectedEntry.ColorDepth == 24) || (selectedEntry.ColorDepth == 32)))
            {
                // Depths other than 4, 8, 24 and 32 fall back to the framework conversion of the
                // whole icon, which may not match the requested entry's size.
                return _wrapped.ToBitmap();
            }

            // pixels array, 4 channels (r,g,b,a) each with one byte depth
            byte[] pixels = new byte[4 * selectedEntry.ImageSize.Width * selectedEntry.ImageSize.Height];

            // convert 4bbp or 8bbp icon image as defined in ICONDIRENTRY header
            if ((selectedEntry.ColorDepth == 4) || (selectedEntry.ColorDepth == 8))
            {
                // The two helpers fill pixels bottom-up into a top-down BGRA layout. Both throw if
                // the buffer length is not width*height*4.
                Prepare4bbpOr8bbpBitmap(selectedEntry, pixels);
            }
            else if ((selectedEntry.ColorDepth == 24) || (selectedEntry.ColorDepth == 32))
            {
                // convert true color VISTA bitmap
                Prepare24bbpOr32bbpBitmap(selectedEntry, pixels);
            }

            // define result bitmap
            Bitmap res = new Bitmap(selectedEntry.ImageSize.Width, selectedEntry.ImageSize.Height, PixelFormat.Format32bppArgb);
            // The Marshal.Copy below assumes the locked stride equals width*4 with no padding.
            // That holds for Format32bppArgb, where each row is always a multiple of 4 bytes.
            BitmapData bitmapData = res.LockBits(new Rectangle(0, 0, res.Width, res.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(pixels, 0, bitmapData.Scan0, pixels.Length);
            res.UnlockBits(bitmapData);

            return res;
        }
        #endregion

        #region public methods

        /// <summary>
        /// Returns an icon's bitmap matching the required size
        /// </summary>
        /// <param name="index">The index of ICO file's image</param>
        /// <returns>The icon's bitmap</returns>
        public Bitmap ToBitmap(int index)
        {
            // The cache is created lazily and is keyed by directory index. Cached bitmaps are
            // shared, so callers must not dispose or modify them.
            if (_bitmapCache == null)
            {
                _bitmapCache = new Dictionary<int, Bitmap>();
            }

            Bitmap res;

            // create bitmap cache
            if (!_bitmapCache.ContainsKey(index))
            {
                // A failed conversion throws before Add, so nothing is cached for that index.
                res = ToBitmapImpl(index);
                _bitmapCache.Add(index, res);
            }
            else
            {
                res = _bitmapCache[index];
            }

            return res;
        }


        /// <summary>
        /// Convert 24-bpp or 32-bpp bitmap icon
        /// </summary>
        /// <param name="selectedEntry">the selected icon</param>
        /// <param name="pixels">pixel array</param>
        private void Prepare24bbpOr32bbpBitmap(IconDirEntry selectedEntry, byte[] pixels)
        {
              
            #region Bitmap Layout

                              /* 
            *       Windows BMP Format       
            *      |    Bitmap Header      |       40 bytes
            *      |-----------------------|
            *      |                       |
            *      |  XOR Bitmap           |       height * width * depth
            *      |                       |  
            *      |-----------------------|
            *      |  AND Bitmask          |       Monochrome bitmask
            *      |                       |
            *      |-----------------------|
            * 
            */

            #endregion


            if (selectedEntry == null)
            {
                throw new ArgumentNullException("selectedEntry");
            }
            if (pixels == null)
            {
                throw new ArgumentNullException("pixels");
            }
            if ((selectedEntry.ColorDepth != 24) && (selectedEntry.ColorDepth != 32))
            {
                throw new ArgumentException("Incorrect color depth", "selectedEntry");
            }
            if (pixels.Length != (4 * selectedEntry.ImageSize.Width * selectedEntry.ImageSize.Height))
            {
                throw new ArgumentException("Incorrect array size", "pixels");
            }

            // calc xor offset: image height (actual height = header's height/2)
            int height = selectedEntry.ImageSize.Height;

            // calc xor width: row has to be a multiple of 4 bytes due to performance reasons, fill up with 0s
            int widthXor = selectedEntry.ImageSize.Width * selectedEntry.ColorDepth / 8;
            // BMP rows are padded to 4 bytes. With 24 bpp and width 5: 15 bytes, padded to 16.
            if (widthXor % 4 != 0) { widthXor += 4 - (widthXor % 4); }

            // calc xor offset: image data begins after header (in edge case also color table)
            int offsetImageData = selectedEntry.DataOffset + 40;

            // calc and width
            int widthAnd = selectedEntry.ImageSize.Width;

            // set width to multiple of 8
            if (widthAnd % 8 != 0) 
            { 
                // The AND mask holds 1 bit per pixel, and each row is padded to 4 bytes. For width
                // 16: 16 bits is 2 bytes, padded to 4. For width 48: 6 bytes, padded to 8.
                widthAnd += 8 - (widthAnd % 8); 
            }

            // convert bits to bytes
            widthAnd = widthAnd / 8;

            // align to 4 byte boundary
            if (widthAnd % 4 != 0) { widthAnd += 4 - (widthAnd % 4); }

            // offset and: image data begins after xor image
            int offsetAndData = offsetImageData + (height * widthXor);

            // convert icon image data
            int widthInBytes = selectedEntry.ImageSize.Width * 4;
            // Source rows are stored bottom-up. Row y is written to destination row Height-1-y,
            // which flips the image upright.
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < selectedEntry.ImageSize.Width; x++)
                {
                    // Position of current pixel in xor section
                    int posXor = offsetImageData + (y * widthXor);
                    // Pixel x in a 32 bpp row starts at byte x*4, and in a 24 bpp row at byte x*3.
                    posXor += x * selectedEntry.ColorDepth / 8;

                    // pixel position within temp pixel array
                    int posInPixels = ((selectedEntry.ImageSize.Height - y - 1) * widthInBytes) + (x * 4);

                    // position in and section
                    int posAnd = offsetAndData + (y * widthAnd);
                    // Pixel x is bit 7-(x%8) of byte x/8, MSB first. For x=10 that is byte 1, mask
                    // 0x20.
                    posAnd += x / 8;

                    // check mask to determine if current pixel is transparent or not
                    bool transparent = (_array[posAnd] & (0x80 >> (x % 8))) != 0;

                    // convert data

                    // Copy BGR channels and set the alpha channel
                    pixels[posInPixels] = (_array[posXor]);
                    pixels[posInPixels + 1] = (_array[posXor + 1]);
                    pixels[posInPixels + 2] = (_array[posXor + 2]);
                    // A set mask bit forces full transparency. A 24-bit image has no alpha, so
                    // opaque pixels get 255. A 32-bit image keeps its own alpha.
                    pixels[posInPixels + 3] = (byte)(transparent ? 0 : (selectedEntry.ColorDepth == 24 ? 255 : _array[posXor + 3]));
                }
            }
        }


        /// <summary>
        /// Convert 4-bpp or 8-bpp bitmap icon
        /// </summary>
        /// <param name="selectedEntry">the selected icon</param>
        /// <param name="pixels">pixel array</param>
        private void Prepare4bbpOr8bbpBitmap(IconDirEntry selectedEntry, byte[] pixels)
        {
              
            #region Bitmap Layout

            /* 
            *       Windows BMP Format       
            *      |    Bitmap Header      |        40 bytes
            *      |-----------------------|
            *      |  Color Table          |        number of colors * 4
            *      |-----------------------|
            *      |                       |
            *      |  XOR Bitmap           |        height * width * depth
            *      |                       |  
            *      |-----------------------|
            *      |  AND Bitmask          |        Monochrome bitmask
            *      |                       |
            *      |-----------------------|
            */

            #endregion 
            
            if (selectedEntry == null)
            {
                throw new ArgumentNullException("selectedEntry");
            }
            if (pixels == null)
            {
                throw new ArgumentNullException("pixels");
            }
            if ((selectedEntry.ColorDepth != 4) && (selectedEntry.ColorDepth != 8))
            {
                throw new ArgumentException("Incorrect color depth", "selectedEntry");
            }
            if (pixels.Length != 4 * selectedEntry.ImageSize.Width * selectedEntry.ImageSize.Height)
            {
                throw new ArgumentException("Incorrect array size", "pixels");
            }

            // calc number of colors
            int numberOfColors = selectedEntry.ColorDepth == 4 ? 16 : 256;
            
            // Don't know if I've correctly understood information about the ColorCount field as returned by MSDN: It says that it returns '0' if 16-color Bitmap
            // Either the description is wrong or I get the key point... anyhow, get the real number of colors in a bitmap and keep applying calculations that
            // were based on the old ColorCount ;-)
            if (selectedEntry.ColorDepth == 4)
            {
                // The palette size affects where the index data begins. ColorCount is used for
                // 4-bit icons, so a ColorCount of 0 gives a zero-length palette offset.
                numberOfColors = Math.Min(numberOfColors, selectedEntry.ColorCount);
            }

            // calc color table start address: color table does not start at offset specified ICONDIRENTRY but after the 40 byte bitmap header

            int startAddressColorTable = selectedEntry.DataOffset + 40;

            // calc xor offset: image height (actual height = header's height/2)
            int height = selectedEntry.ImageSize.Height;

            // calc xor width: row has to be a multiple of 4 bytes due to performance reasons, fill up with 0s
            int width = selectedEntry.ImageSize.Width;

            // 4-bit: colors are saved in 4-bit format so 2 pixels (and therefore values) have to be stored in a byte
            if (selectedEntry.ColorDepth == 4)
            {
                // +1 in case width is not a multiple of 2
                width = (width + (width % 2)) / 2;
            }

            // align lines to 4 byte boundaries
            if (width % 4 != 0) { width += 4 - (width % 4); }

            // calc color indices start address (color table holds four bytes for each color)
            int startAddressColorIndices = selectedEntry.DataOffset + 40 + (numberOfColors * 4);

            // calc and width
            int widthAnd = selectedEntry.ImageSize.Width;

            // set width to multiple of 8
            if (widthAnd % 8 != 0) { widthAnd += 8 - (widthAnd % 8); }

            // convert bits to bytes
            widthAnd = widthAnd / 8;

            // align to 32bit (4 byte) boundary
            if (widthAnd % 4 != 0) { widthAnd += 4 - (widthAnd % 4); }

            // calc and address: follows xor bitmap
            int startAddressAndBitMap = startAddressColorIndices + height * width;

            // convert pixel values
            int widthInBytes = selectedEntry.ImageSize.Width * 4;
            // The loop runs over rows bottom-up, the same as the 24/32-bit path. Each nibble or
            // byte is an index into the 4-byte BGRx palette.
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < selectedEntry.ImageSize.Width; x++)
                {
                    // calc offset to corresponding entry in the image data array only alloacting 4 bit for each pixel 
                    int pos = startAddressColorIndices + (y * width);

                    // position (lower nibble: 4 bit second pixel 0000s  Xxxx) can be determined by modulo calculation

                    pos += selectedEntry.ColorDepth == 4 ? x / 2 : x;

                    // get color from color palette
                    int posRGB = startAddressColorTable;

                    // color palette has 3 bytes for RGB and one fourth reserved for future features...

                    if (selectedEntry.ColorDepth == 8)
                    {
                        // The palette entry is 4 bytes: index 5 sits 20 bytes after the table
                        // start.
                        posRGB += _array[pos] * 4;
                    }
                    else
                    {
                        // Even x takes the high nibble and odd x takes the low nibble. Byte 0x3A
                        // gives index 3 for x=0 and index 10 for x=1.
                        posRGB = x % 2 == 0 ? posRGB + (((_array[pos] & 0xf0) >> 4) * 4) : posRGB + ((_array[pos] & 0x0f) * 4);
                    }


                    // pixel position within temp pixel array
                    int posInPixels = ((selectedEntry.ImageSize.Height - y - 1) * widthInBytes) + (x * 4);

                    // check mask to determine if current pixel is transparent or not
                    int posAnd = startAddressAndBitMap + (y * widthAnd);
                    posAnd += x / 8;
                    // The mask bit overrides the palette colour and makes the pixel fully
                    // transparent.
                    bool transparent = (_array[posAnd] & (0x80 >> (x % 8))) != 0;

                    // copy BGR channel byte and append alpha bit
                    pixels[posInPixels] = (_array[posRGB]);
                    pixels[posInPixels + 1] = (_array[posRGB + 1]);
                    pixels[posInPixels + 2] = (_array[posRGB + 2]);
                    pixels[posInPixels + 3] = (byte)(transparent ? 0 : 255);
                }
            }

            // On the one side, 4-bit bitmaps use 16 colors out of a standard color table; on the other side they usually use Magenta 
            // as transparency color instead of standard alpha channel - the latter shows up as grey pixels within the bitmap (e.g.
            // TAW4(X) Actions

            if (selectedEntry.ColorDepth == 4)
            {
                // The colour of the first output pixel, at the top-left after the flip, is used as
                // a key colour for the background.
                Color color = Color.FromArgb(pixels[2], pixels[1], pixels[0]);

                // check light grey and white
                if (((color.A == 255) && (color.R == 0xc0) && (color.G == 0xc0) && (color.B == 0xc0))
                    || ((color.A == 255) && (color.R == 255) && (color.G == 255) && (color.B == 255)))
                {
                    // This runs only when the key is light grey C0C0C0 or white. Every pixel of
                    // that exact RGB is made transparent, including ones inside the image.
                    for (int i = 0; i < (selectedEntry.ImageSize.Height); i++)
                    {
                        for (int j = 0; j < selectedEntry.ImageSize.Width; j++)
                        {
                            int posInPixels = (i * (selectedEntry.ImageSize.Width * 4)) + (j * 4);
                            if ((color.B == pixels[posInPixels]) 
                                && (color.G == pixels[posInPixels + 1]) 
                                && (color.R == pixels[posInPixels + 2]))
                            {
                                pixels[posInPixels + 3] = 0;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Returns the appropriate icon's size, 
        /// Helper method used in ToBitmap(Size requiredSize)
        /// </summary>
        /// <returns> the icon's size</returns>
        private Size GetNearestSize(Size requiredSize)
        {         
            // This method is reached only through FindMatchingIndex after the null-icon check. An
            // empty Entries array would throw at index 0.
            if (_iconDir.Entries == null)
            {
                return Size.Empty;
            }

            Size matchedSize = _iconDir.Entries[0].ImageSize;

            // Sizes are compared by area, not per dimension, so 8x32 and 16x16 count as equally
            // near to 16x16. The product is computed in int before widening to long.
            long diff = requiredSize.Width * requiredSize.Height;

            foreach (IconDirEntry entry in _iconDir.Entries)
            {
                // Calculate the value of the abs difference between the icon's size of the matched icon and the required size.
                long diffOld = matchedSize.Width * matchedSize.Height;
                diffOld = Math.Abs(diff - diffOld);
                
                // Calculate the value of the abs difference between the given icon's size and the required size. 
                long diffEntry = ((entry.ImageSize.Width) * (entry.ImageSize.Height));
                diffEntry = Math.Abs(diff - diffEntry);

                // if the comparison  between the icon's size value and the required size is better than previous one the exchange then
                if (diffEntry < diffOld)
                {
                    // On a tie, the earlier entry is kept.
                    matchedSize = entry.ImageSize;
                }
            }

            return matchedSize;
        }

        #endregion

        #region IconWrapper Members

        public Icon WrappedIcon
        {
            get
            {
                return _wrapped;
            }
        }

        public Bitmap ToBitmap(Size requiredSize)
        {
            // Returns null when there is no icon or no suitable entry, and callers check for null.
            int selectedIndex = FindMatchingIndex(requiredSize);
            if (selectedIndex == -1)
            {
                return null;
            }
            return ToBitmap(selectedIndex);
        }

        public Bitmap ToDisabledBitmap(Size requiredSize)
        {
            Bitmap normalBitmap = ToBitmap(requiredSize);
            if (normalBitmap == null)
            {
                return null;
            }

            // The target uses the requested size, not the source size. If the nearest entry is
            // larger, it is clipped. If it is smaller, it is drawn at the top-left.
            Bitmap disabledBitmap = new Bitmap(requiredSize.Width, requiredSize.Height);
            // The Graphics object is not disposed here, and a new bitmap is created on every call.
            // The result is not cached.
            Graphics graph = Graphics.FromImage(disabledBitmap);
            ControlPaint.DrawImageDisabled(graph, normalBitmap, 0, 0, Color.Transparent);
            return disabledBitmap;
        }

        public Bitmap ToDisabledBitmap(int index)
        {
            Bitmap normalBitmap = ToBitmap(index);
            if (normalBitmap == null)
            {
                return null;
            }
            
            // Unlike the size overload, this one uses the source bitmap's size, so nothing is
            // clipped.
            Bitmap disabledBitmap = new Bitmap(normalBitmap.Width, normalBitmap.Height);
            Graphics graph = Graphics.FromImage(disabledBitmap);
            ControlPaint.DrawImageDisabled(graph, normalBitmap, 0, 0, Color.Transparent);
            return disabledBitmap;
        }

        #endregion
    }
}
