using System;
using System.Runtime.InteropServices;
using ZALTETRA.Information;
using unravelNET;

namespace v1
{
    class InfoCRC : InfoItem, IDisposable
    {
        private unsafe byte* param;

        unsafe void ReleaseParam()
        {
            CppRuntime.delete(param);
        }

        /// <summary>
        /// U1 marshals disposing as a one-byte bool. A true value releases param through
        /// CppRuntime.delete.
        /// </summary>
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                CppRuntime.delete(param);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Finalization is suppressed only after cleanup, which is why Dispose(true) comes
            // first.
            GC.SuppressFinalize(this);
        }
    }
}
