namespace Callalor.DDP.SharedMemory
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization.Formatters.Binary;

    /// <summary>
    /// How a shared memory block is opened.
    /// </summary>
    public enum SharedMemoryCreationFlag
    {
        /// <summary>Opens the named block, creating it if it does not exist.</summary>
        Create,

        /// <summary>Creates the named block; an existing block of that name is used as it is.</summary>
        CreateNew
    }

    /// <summary>
    /// A named block of memory that processes share to hand a value on: the value is stored
    /// serialized, after its length.
    /// </summary>
    public class SharedMemory
    {
        private const uint PAGE_READWRITE = 0x04;
        private const uint FILE_MAP_ALL_ACCESS = 0xF001F;
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        private readonly IntPtr _mapping;
        private readonly int _size;

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern IntPtr CreateFileMapping(IntPtr hFile, IntPtr lpAttributes, uint flProtect, uint dwMaximumSizeHigh, uint dwMaximumSizeLow, string lpName);

        [DllImport("kernel32.dll")]
        private static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject, uint dwDesiredAccess, uint dwFileOffsetHigh, uint dwFileOffsetLow, UIntPtr dwNumberOfBytesToMap);

        [DllImport("kernel32.dll")]
        private static extern bool UnmapViewOfFile(IntPtr lpBaseAddress);

        /// <summary>
        /// Opens the named block.
        /// </summary>
        /// <param name="name">The name of the block.</param>
        /// <param name="flag">How the block is opened.</param>
        /// <param name="size">The size of the block in bytes.</param>
        public SharedMemory(string name, SharedMemoryCreationFlag flag, int size)
        {
            _size = size;
            _mapping = CreateFileMapping(INVALID_HANDLE_VALUE, IntPtr.Zero, PAGE_READWRITE, 0, (uint)size, name);
            if (_mapping == IntPtr.Zero)
            {
                throw new IOException("The shared memory '" + name + "' could not be opened.");
            }
        }

        /// <summary>
        /// Stores a value in the block.
        /// </summary>
        /// <param name="data">The value; it must be serializable.</param>
        public void SetData(object data)
        {
            byte[] bytes;
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, data);
                bytes = stream.ToArray();
            }
            if (bytes.Length + 4 > _size)
            {
                throw new ArgumentException("The value does not fit into the shared memory.", "data");
            }
            IntPtr view = MapViewOfFile(_mapping, FILE_MAP_ALL_ACCESS, 0, 0, new UIntPtr((uint)_size));
            try
            {
                Marshal.WriteInt32(view, bytes.Length);
                Marshal.Copy(bytes, 0, view + 4, bytes.Length);
            }
            finally
            {
                UnmapViewOfFile(view);
            }
        }

        /// <summary>
        /// Reads the value stored in the block.
        /// </summary>
        /// <returns>The value, or null if none was stored.</returns>
        public object GetData()
        {
            IntPtr view = MapViewOfFile(_mapping, FILE_MAP_ALL_ACCESS, 0, 0, new UIntPtr((uint)_size));
            try
            {
                int length = Marshal.ReadInt32(view);
                if (length <= 0 || length + 4 > _size)
                {
                    return null;
                }
                byte[] bytes = new byte[length];
                Marshal.Copy(view + 4, bytes, 0, length);
                using (MemoryStream stream = new MemoryStream(bytes))
                {
                    return new BinaryFormatter().Deserialize(stream);
                }
            }
            finally
            {
                UnmapViewOfFile(view);
            }
        }
    }
}
