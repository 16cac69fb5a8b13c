/*
 * marshal_context keeps objects in _clean_up_list and disposes each IDisposable among them when it
 * is disposed. context_node_base is the base of holders such as NativeHandle.
 */
using System;
using System.Collections.Generic;

namespace msclr.interop
{
    internal class context_node_base
    {
        public static bool _Needs_Context = true;
    }

    internal class marshal_context : IDisposable
    {
        internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

        public marshal_context()
        {
        }

        private void CleanUp()
        {
            // Items that are not IDisposable are skipped, and the list is not cleared, so each
            // later Dispose call disposes the same items again.
            foreach (object item in _clean_up_list)
            {
                IDisposable dispType = item as IDisposable;
                if (dispType != null)
                {
                    dispType.Dispose();
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Cleanup happens only through the public Dispose, which passes true.
            if (disposing)
            {
                CleanUp();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
