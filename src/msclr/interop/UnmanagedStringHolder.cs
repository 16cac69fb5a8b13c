using System;
using System.Runtime.InteropServices;

namespace msclr.interop
{
    internal class UnmanagedStringHolder : context_node_base, IDisposable
    {
        // Stores pointers away from native memory leaks when exceptions are thrown.
        // Delete the memory when this object goes out of scope.
        private IntPtr _ip;

        /// <summary>
        /// Writes the address of a newly allocated copy of the string into the caller's pointer;
        /// the caller must not free it.
        /// </summary>
        public unsafe UnmanagedStringHolder(char** _to_object, string _from_object)
        {
            _ip = Marshal.StringToHGlobalUni(_from_object);
            *_to_object = (char*)_ip.ToPointer();
        }

        private void FreeString()
        {
            // A zero pointer is skipped, but the field is not reset after freeing, so a second
            // Dispose frees it again.
            if (_ip != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_ip);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            FreeString();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
