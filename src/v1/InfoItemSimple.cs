/*
 * One part of a partial class that keeps a raw byte pointer, param, and hands it to
 * CppRuntime.delete through either ReleaseParam or the public Dispose.
 */
using System;
using System.Runtime.InteropServices;
using ZALTETRA.Information;
using unravelNET;

namespace v1
{
    partial class InfoItemSimple : InfoItem, IDisposable
    {
        private unsafe byte* param;

        unsafe void ReleaseParam()
        {
            CppRuntime.delete(param);
        }

        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Only this branch hands param to CppRuntime.delete. The false branch leaves param
            // untouched.
            if (disposing)
            {
                CppRuntime.delete(param);
            }
        }

        public void Dispose()
        {
            // Passing true selects the branch that frees param, and finalization is suppressed
            // afterwards.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
