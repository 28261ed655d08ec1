using System;
using System.Runtime.InteropServices;

namespace unravelNET
{
    /// <summary>
    /// Части библиотеки C++, которые вызывает код: operator delete и строка std::string из 24 байт
    /// (буфер на 16 байт или указатель на кучу по смещению 0, длина по 16, емкость по 20).
    /// Память кучи - Marshal.AllocHGlobal / FreeHGlobal.
    /// </summary>
    internal static unsafe class CppRuntime
    {
        const uint BufSize = 16;

        public static void delete(void* p)
        {
            Marshal.FreeHGlobal((IntPtr)p);
        }

        static byte* Data(byte* s)
        {
            return *(uint*)(s + 20) >= BufSize ? *(byte**)s : s;
        }

        /// <summary>
        /// _Tidy: built - строка уже построена, и ее память кучи освобождается (первые newsize
        /// байт переходят во внутренний буфер); после нее строка пуста во внутреннем буфере.
        /// </summary>
        public static void Tidy(void* str, bool built, uint newsize)
        {
            byte* s = (byte*)str;
            if (built && *(uint*)(s + 20) >= BufSize)
            {
                byte* heap = *(byte**)s;
                Buffer.MemoryCopy(heap, s, BufSize, newsize);
                delete(heap);
            }
            *(uint*)(s + 20) = BufSize - 1;
            *(uint*)(s + 16) = newsize;
            s[newsize] = 0;
        }

        /// <summary>
        /// assign(source, pos, count): count байт source с позиции pos (не дальше конца).
        /// </summary>
        public static void* Assign(void* target, void* source, uint pos, uint count)
        {
            byte* t = (byte*)target;
            byte* src = (byte*)source;
            uint size = *(uint*)(src + 16);
            if (pos > size)
                throw new ArgumentOutOfRangeException("pos");
            uint n = Math.Min(count, size - pos);

            byte[] copy = new byte[n];
            Marshal.Copy((IntPtr)(Data(src) + pos), copy, 0, (int)n);

            if (n > *(uint*)(t + 20))
            {
                Tidy(t, true, 0);
                *(byte**)t = (byte*)Marshal.AllocHGlobal((int)n + 1);
                *(uint*)(t + 20) = n;
            }
            byte* d = Data(t);
            Marshal.Copy(copy, 0, (IntPtr)d, (int)n);
            d[n] = 0;
            *(uint*)(t + 16) = n;
            return target;
        }
    }
}
