/*
 * An information item that keeps its request text as an ANSI string in unmanaged memory. After a
 * group read, it copies the first value of the matching answer into the caller's text buffer.
 */
using System;
using System.Runtime.InteropServices;
using ZALTETRA;
using static ce308.Prot;

namespace v1
{
    /// <summary>
    /// Простой информационный пункт: запрос param (строка в памяти C++) и значение из ответа
    /// группового чтения без изменений.
    /// </summary>
    partial class InfoItemSimple
    {
        public unsafe InfoItemSimple(int captionID, string param, string obis) : base(captionID)
        {
            // Keeps a null-terminated ANSI copy of the request in memory from AllocHGlobal;
            // GetReadParam turns it back into a string.
            this.param = (byte*)Marshal.StringToHGlobalAnsi(param);
        }

        public InfoItemSimple(int captionID, string param, string obis, string testText)
            : this(captionID, param, obis)
        {
        }

        public override unsafe void GetReadParam(out string val)
        {
            val = Marshal.PtrToStringAnsi((IntPtr)param);
        }

        public override bool SetReadParam(IntPtr pDesc)
        {
            string val;
            GetReadParam(out val);
            string[] strings;
            // Group answer keys have no brackets, so "MODEL()" is looked up as "MODEL". If there
            // is no answer, the method returns false and leaves pDesc untouched.
            if (!dll.groupValues.TryGetValue(val.Replace("()", ""), out strings)) return false;

            // An answer that has no values writes an empty text instead of failing.
            Tools.StrToWchar(strings.Length == 0 ? "" : strings[0], pDesc);
            return true;
        }
    }
}
