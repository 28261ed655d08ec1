/*
 * Handles a 24-byte native block only through raw pointers. To copy, it zeroes the ints at offsets
 * 16 and 20, tidies the target, then assigns from the source.
 */
using System.Runtime.InteropServices;
using unravelNET;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct NativeBlock
    {
        
        public static unsafe void CopyFrom(NativeBlock* target, NativeBlock* source)
        {
            *(int*)((byte*)target + 16) = 0;
            *(int*)((byte*)target + 20) = 0;
            unravelNET.CppRuntime.Tidy(target, false, 0u);
            unravelNET.CppRuntime.Assign(target, source, 0u, uint.MaxValue);
        }
        
        public static unsafe void Release(NativeBlock* block)
        {
            // Passes true to Tidy, where CopyFrom passes false.
            unravelNET.CppRuntime.Tidy(block, true, 0u);
        }
    }
}
