/*
 * Holds an integer error code and a message, with the code starting at zero, and implements the
 * dispose pattern with an empty virtual hook.
 */
using System;
using System.Runtime.InteropServices;
using unravelNET;

namespace CE834
{
    public class BgwResult : IDisposable
    {
        
        public int ErrorCode;
        
        public string ErrorMessage;
        
        /// <summary>
        /// Copies only ErrorCode, so ErrorMessage is left null.
        /// </summary>
        public BgwResult(BgwResult other)
        {
            ErrorCode = other.ErrorCode;
        }
        
        public BgwResult()
        {
            ErrorCode = 0;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
