using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Telbetor.Common
{
    /// <summary>
    /// Converts between the raw little-endian records of a meter's memory and their C# structures, by marshalling.
    /// </summary>
    internal static class StructConverter
    {
        #region Methods

        /// <summary>
        /// Makes a structure from the first bytes of the data.
        /// </summary>
        public static T BytesToStruct<T>(byte[] data) where T : struct
        {
            // Shorter data throws, and longer data is read only up to the structure's size.
            if (data.Length < Marshal.SizeOf<T>())
                throw new EndOfStreamException();
            // Pinned so the collector cannot move the array while its address is in use. It is
            // freed in finally even if marshalling throws.
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStructure<T>(handle.AddrOfPinnedObject());
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// Reads one structure from the reader.
        /// </summary>
        public static T BytesToStruct<T>(BinaryReader reader) where T : struct
        {
            // ReadBytes returns fewer bytes at the end of the stream, and the length check turns
            // that into EndOfStreamException.
            return BytesToStruct<T>(reader.ReadBytes(Marshal.SizeOf<T>()));
        }

        /// <summary>
        /// Adds to the list one structure for each whole structure's length of the data.
        /// </summary>
        public static void BytesToStruct<TList, T>(TList list, byte[] data) where TList : ICollection<T> where T : struct
        {
            int size = Marshal.SizeOf<T>();
            byte[] item = new byte[size];
            // A trailing part shorter than one structure is dropped: with a 6-byte structure, 14
            // bytes give 2 items.
            for (int offset = 0; offset + size <= data.Length; offset += size)
            {
                Array.Copy(data, offset, item, 0, size);
                list.Add(BytesToStruct<T>(item));
            }
        }

        /// <summary>
        /// Gives the raw bytes of a structure.
        /// </summary>
        public static byte[] StructToBytes<T>(T structure) where T : struct
        {
            byte[] data = new byte[Marshal.SizeOf<T>()];
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                Marshal.StructureToPtr(structure, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                handle.Free();
            }
            return data;
        }

        #endregion
    }
}
