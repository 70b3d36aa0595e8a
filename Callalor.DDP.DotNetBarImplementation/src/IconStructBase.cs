using System.Collections.Generic;
using System.IO;
using System.Drawing;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
    #region Icon Structs

    /// <summary>
    /// Structure ICONDIR
    /// * This structure exists of the number of icon images in an *.ico
    ///   file and of a collection of IconDirEntry.
    /// </summary>
    internal class IconDir : IconStructBase
    {
        private int idReserverd;
        private int idType;
        private int idCount;
        private List<IconDirEntry> entries;

        internal int Count
        {
            get { return idCount; }
        }

        internal IconDirEntry[] Entries
        {
            get
            {
                if (entries == null) return null;
                return entries.ToArray();
            }
        }

        internal void Read(byte[] array)
        {
            int offset = 0;
            // read header values
            idReserverd = GetWORD(array, ref offset);
            idType = GetWORD(array, ref offset);
            idCount = GetWORD(array, ref offset);
            // read icon entries
            entries = new List<IconDirEntry>(idCount);
            for (int i = 0; i < idCount; i++)
            {
                IconDirEntry entry = new IconDirEntry();
                // This is the start of the entry, even though it is named endOffset.
                int endOffset = offset;
                entry.Read(array, ref offset);
                // We set offset manually to the value from endOffset + Size
                // because we want to eliminate possible 1-byte padding at
                // the end of IconDirEntry structure, without using padding
                // specifications in Read method
                offset = endOffset + entry.Size;
                entries.Add(entry);
            }
        }

        // Writes this instance to stream
        internal void Write(Stream stream)
        {
            // The header is three WORDs, so 6 bytes.
            byte[] array = new byte[6];
            int offset = 0;
            // write header values
            SetWORD(idReserverd, array, ref offset);
            SetWORD(idType, array, ref offset);
            SetWORD(idCount, array, ref offset);

            stream.Write(array, 0, array.Length);
            // Entries are written directly after the header, in the order they were read.
            foreach (IconDirEntry entry in entries)
                entry.Write(stream);
        }

        internal void CreateFromSingleEntry(IconDirEntry entry)
        {
            // icon type
            idType = 1;
            idCount = 1;
            // The single image follows the 6-byte header and one 16-byte entry, so its data starts
            // at 22.
            int offset = 6 + entry.Size;
            IconDirEntry newEntry = entry.CreateDuplicate(offset);
            entries = new List<IconDirEntry>(1);
            entries.Add(newEntry);
        }
    }



    /// <summary>
    /// Directory entry describing a single image within an icon file.
    /// </summary>
    public class IconDirEntry : IconStructBase
    {
        private byte   _bWidth;
        private byte   _bHeight;
        private byte   _bColorCount;
        private byte   _bReserved;
        private int _wPlanes;
        private int _wBitCount;
        private int    _dwBytesInRes;
        private int    _dwImageOffset;

        public Size ImageSize
        {
            // A width or height byte of 0 gives a size of 0 here; no conversion is done.
            get { return new Size(_bWidth, _bHeight); }
        }

        public int ColorDepth
        {
            get { return _wBitCount; }
        }

        public int ColorCount
        {
            get { return _bColorCount; }
        }

        internal void Read(byte[] array, ref int offset)
        {
            // Read all values
            _bWidth  = array[offset]; offset += 1;
            _bHeight = array[offset]; offset += 1;
            _bColorCount = array[offset]; offset += 1;
            _bReserved   = array[offset]; offset += 1;
            _wPlanes     = GetWORD(array, ref offset);
            _wBitCount   = GetWORD(array, ref offset);
            _dwBytesInRes   = GetDWORD(array, ref offset);
            _dwImageOffset  = GetDWORD(array, ref offset);

            // Missing bit counts, color counts and plane counts are filled in, so the stored
            // values may differ from the file.
            CheckAndRepairEntry();
        }

        private void CheckAndRepairEntry()
        {
            if (_wBitCount == 0)
            {
                // There are icon files in which entries in directory doesn't
                // have colorDepth value (is zero).
                // We have to estimate it by myself.
                // Much easier would be to take this information from stored
                // *.bmp image. GDI+ provides abilities to distinguish
                // what was actually stored. But if *.bmp is unavailable, we must
                // calculate this value by ourself.

                const int colorTableBase = 10 * 4;

                // Only the low 16 bits of the byte count are used here.
                int bytesInLicenseInfo  = (ushort)_dwBytesInRes - colorTableBase;
                // One mask bit per pixel, with rows padded to 4 bytes; example: width 16 gives (16
                // + 31 & ~31) >> 3 = 4 bytes per row.
                int bytesInMask = (_bWidth + 31 & ~31) >> 3;
                bytesInMask *= _bHeight;
                bytesInLicenseInfo -= bytesInMask;

                // Now we can find matching color depth which equals
                //    colorTableBase * colorDepth + bitmapBytes = bytesInData
                // where "bitmapBytes" is an array of bytes that defines color
                // of each pixel in bitmap part of icon structure, and equals

                // (bitsOfImage + 31 & ~31) >> 3 * Height
                // where
                //     bitsOfImage = Width * colorDepth

                // because of byte align
                // (see http://msdn.microsoft.com/library/en-us/directx9_c/Using_the_Byte_Align_Macros.asp) pixel in bitmap fills a double word.

                byte[] colorDepths = {1, 4, 8, 16, 24, 32};
                for (int s = 0; s <= 5; s++)
                {
                    // Example: width 16 at 4 bits per pixel gives (64 + 31 & ~31) >> 3 = 8 bytes
                    // per row.
                    int bytesInRow = (_bWidth * colorDepths[s] + 31 & ~31) >> 3;
                    int bitmapBytes = _bHeight * bytesInRow;
                    // Only depths up to 8 bits have a color table; example: 4 bits gives 16 * 4 =
                    // 64 bytes.
                    int colorTable = colorDepths[s] <= 8
                        ? (1 << colorDepths[s]) * 4 : 0;
                    // An exact match is needed; if no depth matches, _wBitCount stays 0.
                    if (colorTable + bitmapBytes == bytesInLicenseInfo)
                    {
                        _wBitCount = colorDepths[s];
                        break;
                    }
                }
            }
            // Example: a 4-bit entry with a color count of 0 gets 16; with a bit count of 0 it
            // gets 1.
            if ((_wBitCount < 8) && (_bColorCount == 0))
            {
                // When there is a 2,4, or 8-bit format, this value contains
                // the actual count of colors this image uses. So if this
                // value is zero, we have to determine the maximal color
                // count by ourself.
                _bColorCount = (byte)(1 << _wBitCount);
            }
            if (_wPlanes == 0)
            {
                _wPlanes = 1;
            }
        }

        internal void Write(Stream stream)
        {
            // An entry is always written as 16 bytes, matching Size.
            byte[] array = new byte[16];
            int offset = 0;
            array[offset] = _bWidth;    offset += 1;
            array[offset] = _bHeight;   offset += 1;
            array[offset] = _bColorCount;   offset += 1;
            array[offset] = _bReserved;     offset += 1;
            SetWORD(_wPlanes, array, ref offset);
            SetWORD(_wBitCount, array, ref offset);
            SetDWORD(_dwBytesInRes, array, ref offset);
            SetDWORD(_dwImageOffset, array, ref offset);

            stream.Write(array, 0, array.Length);
        }

        internal override int Size
        {
            get { return 16; }
        }

        internal int DataSize
        {
            get { return _dwBytesInRes; }
        }

        internal int DataOffset
        {
            get { return _dwImageOffset; }
        }

        internal IconDirEntry CreateDuplicate(int offset)
        {
            // The clone shares all other values and only gets a new image offset.
            IconDirEntry dest = (IconDirEntry)this.MemberwiseClone();
            dest._dwImageOffset = offset;
            return dest;
        }
    }

    #endregion

    /// <summary>
    /// Base class for icon structs.
    /// </summary>
    public class IconStructBase
    {
        protected static int GetWORD(byte[] array, ref int offset)
        {
            // Little-endian: the first byte is the low byte; example: bytes 0x01, 0x02 give 0x0201
            // = 513.
            int wTmp  = (array[offset + 0] << 0) + (array[offset + 1] << 8);
            offset = offset + 2;
            return wTmp;
        }

        protected static void SetWORD(int value, byte[] array, ref int offset)
        {
            // Only the low 16 bits are written; higher bits of the value are dropped.
            byte bTmp1 = (byte)(value >> 0 & 0xff);
            byte bTmp2 = (byte)(value >> 8 & 0xff);
            array[offset + 0] = bTmp1;
            array[offset + 1] = bTmp2;
            offset += 2;
        }

        protected static void SetDWORD(int value, byte[] array, ref int offset)
        {
            byte bTmp1 = (byte)(value >> 0 & 0xff);
            byte bTmp2 = (byte)(value >> 8 & 0xff);
            byte bTmp3 = (byte)(value >> 16 & 0xff);
            byte bTmp4 = (byte)(value >> 24 & 0xff);
            array[offset + 0] = bTmp1;
            array[offset + 1] = bTmp2;
            array[offset + 2] = bTmp3;
            array[offset + 3] = bTmp4;
            offset = offset + 4;
        }

        protected static int GetDWORD(byte[] array, ref int offset)
        {
            // A top byte of 0x80 or more gives a negative int, because the shift goes into the
            // sign bit.
            int dwTmp = (array[offset + 0] << 0) +
                (array[offset + 1] << 8)+
                (array[offset + 2] << 16)+
                (array[offset + 3] << 24);
            offset = offset + 4;
            return dwTmp;
        }

        /// <summary>
        /// Overridden by each structure with its on-disk byte length; the base has no data.
        /// </summary>
        virtual internal int Size
        {
            get { return 0; }
        }
    }
}
