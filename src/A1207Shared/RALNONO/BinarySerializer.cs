using System;
using System.Runtime.InteropServices;

namespace A1207Shared.RALNONO
{
    /// <summary>
    /// Binary serializer
    /// </summary>
    public static class BinarySerializer<T> where T : class
    {
        /// <summary>
        /// Convert array of bytes to structured object
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static T FromByteArray(byte[] bytes)
        {
            IntPtr p = IntPtr.Zero;
            try
            {
                // The marshalled size comes from T's layout, not from bytes.Length. The input must
                // hold at least that many bytes, or Marshal.Copy throws.
                int size = Marshal.SizeOf(typeof(T));
                p = Marshal.AllocHGlobal(size);
                Marshal.Copy(bytes, 0, p, size);
                // Values are read in the host's byte order, which differs from the big-endian
                // order the set commands send.
                var data = Marshal.PtrToStructure(p, typeof(T));
                return (T)data;
            }
            finally
            {
                // Runs on every path, so unmanaged memory is freed even when copying or
                // marshalling throws.
                if (p != IntPtr.Zero) Marshal.FreeHGlobal(p);
            }
        }

        /// <summary>
        /// Encode structured object to array of bytes
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static byte[] ToByteArray(T obj)
        {
            IntPtr p = IntPtr.Zero;
            try
            {
                int size = Marshal.SizeOf(typeof(T));
                p = Marshal.AllocHGlobal(size);
                // false: the freshly allocated block holds nothing to release before writing.
                Marshal.StructureToPtr(obj, p, false);
                byte[] bytes = new byte[size];
                Marshal.Copy(p, bytes, 0, size);
                return bytes;
            }
            finally
            {
                if (p != IntPtr.Zero) Marshal.FreeHGlobal(p);
            }
        }
    }
}
