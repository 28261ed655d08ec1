using System;
using System.Runtime.InteropServices;
using ZALTETRA.Information;
using unravelNET;

namespace v1
{
    class InfoItemSCSD : InfoItem, IDisposable
    {
        private unsafe byte* param;

        unsafe void ReleaseParam()
        {
            CppRuntime.delete(param);
        }

        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // disposing is true when called from Dispose(), and that is where param is handed to
            // CppRuntime.delete.
            if (disposing)
            {
                CppRuntime.delete(param);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // This is placed last so that a failed Dispose(true) still leaves finalization
            // registered.
            GC.SuppressFinalize(this);
        }
    }
}
