/*
 * Holds a raw byte pointer and frees it with CppRuntime.delete, either through ReleaseParam or
 * through the public Dispose.
 */
using System;
using System.Runtime.InteropServices;
using ZALTETRA.Information;
using unravelNET;

namespace v1
{
    class InfoItemSN : InfoItem, IDisposable
    {
        private unsafe byte* param;

        unsafe void ReleaseParam()
        {
            CppRuntime.delete(param);
        }

        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // param goes to CppRuntime.delete on the true path only.
            if (disposing)
            {
                CppRuntime.delete(param);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // SuppressFinalize runs after param is released, so the runtime skips any finalizer
            // for this object.
            GC.SuppressFinalize(this);    
        }
    }
}
