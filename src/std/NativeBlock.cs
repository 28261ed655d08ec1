using System.Runtime.InteropServices;
using unravelNET;

namespace std
{
    /// <summary>
    /// Zero the last eight bytes of this 24-byte block, offsets 16 and 20, before target is passed
    /// to the calls below.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct NativeBlock
    {
        
        public static unsafe void CopyFrom(NativeBlock* target, NativeBlock* source)
        {
            *(int*)((byte*)target + 16) = 0;
            *(int*)((byte*)target + 20) = 0;
            unravelNET.Module1.ayp(target, false, 0u);
            unravelNET.Module1.ayo(target, source, 0u, uint.MaxValue);
        }
        
        public static unsafe void Release(NativeBlock* block)
        {
            unravelNET.Module1.ayp(block, true, 0u);
        }
    }
}
