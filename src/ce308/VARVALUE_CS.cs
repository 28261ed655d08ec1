/*
 * Holds one read value in several forms and turns it into display text.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ce308
{
    public partial class VARVALUE_CS
    {
        public byte[] value_p;
        public byte valType;
        public int valLength;
        public int longval;
        public double doubleval;
        public bool isTransf;
        public ulong intval;

        /// <summary>
        /// A type code of 9 is decoded as ASCII with trailing NUL and space characters trimmed.
        /// Otherwise doubleval is shown when isTransf is set, and anything else shows only its type
        /// code, e.g. valType=3.
        /// </summary>
        public string Display()
        {
            // строка
            if (valType == 9)
                return Encoding.ASCII.GetString(value_p).TrimEnd(new char[] { '\0', ' ' });

            if (isTransf)
                return doubleval.ToString();

            return "valType=" + valType.ToString();
        }

        byte[] GetArray(IntPtr buf, uint len)
        {
            // Copies len bytes one at a time from native memory; a len of 0 gives an empty array.
            byte[] arr = new byte[len];
            for (uint i = 0; i < len; ++i)
                arr[i] = Marshal.ReadByte(buf, (int)i);
            return arr;
        }
    }
}
