/*
 * Small helpers shared by the driver: caption lookup, copying strings and dates into host buffers,
 * and date and bit conversions.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ZALTETRA.Config;

namespace ZALTETRA
{
    public static class Tools
    {
        /// <summary>
        /// Тексты заголовков по их номерам; их дает программа, которая загружает драйвер.
        /// </summary>
        public static Dictionary<int, string> Captions = new Dictionary<int, string>();

        public static string GetCaption(int captionID)
        {
            string text;
            if (Captions.TryGetValue(captionID, out text))
                return text;
            // An unknown ID yields a placeholder instead of throwing; for example, 15 gives "#15".
            return "#" + captionID.ToString();
        }

        // строка в буфер программы: UTF-16 с нулем в конце
        public static void StrToWchar(string text, IntPtr buffer)
        {
            if (text == null) text = "";
            for (int i = 0; i < text.Length; i++)
                Marshal.WriteInt16(buffer, i * 2, (short)text[i]);
            // The buffer needs (Length + 1) * 2 bytes. "ab" writes 6 bytes, and null writes only
            // the 2-byte terminator.
            Marshal.WriteInt16(buffer, text.Length * 2, 0);
        }

        public static unsafe void SetDateToBuffer(DATETIME* buffer, DateTime dt)
        {
            DateTimeEditor.SetDateToBuffer((IntPtr)buffer, dt);
        }

        public static DateTime ToDateTime(DATETIME dt)
        {
            return new DateTime(dt.year, dt.month, dt.day, dt.hour, dt.minute, dt.second);
        }

        // день недели: понедельник 1 ... воскресенье 7
        public static short GetDayOfWeek_toZALTETRA(DateTime dt)
        {
            // .NET numbers Sunday 0 and Monday to Saturday 1 to 6, so only Sunday needs remapping.
            return dt.DayOfWeek == DayOfWeek.Sunday ? (short)7 : (short)dt.DayOfWeek;
        }

        // байт i (не 0) дает бит i
        public static UInt64 BitsToInt(byte[] bits)
        {
            UInt64 result = 0;
            for (int i = 0; i < bits.Length; i++)
                if (bits[i] != 0)
                    result |= 1UL << i;
            return result;
        }
    }
}
