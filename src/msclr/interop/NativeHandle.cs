/*
 * Holds a native sbyte pointer and passes it to Module1.haq when the object is disposed.
 */
using System;

namespace msclr.interop
{
    internal class NativeHandle : context_node_base, IDisposable
    {
        private unsafe sbyte* _ptr;

        private unsafe void Release()
        {
            Module1.haq(_ptr);
        }

        /// <summary>
        /// Release runs whatever the value of disposing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            Release();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
