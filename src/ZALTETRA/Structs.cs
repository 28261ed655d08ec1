using System;
using System.Runtime.InteropServices;

namespace ZALTETRA
{
    /// <summary>
    /// Сессия связи с прибором, которую передает программа: адрес прибора в протоколе.
    /// </summary>
    public struct SESSION
    {
        public IntPtr address;
    }

    // дата и время прибора
    public struct DT
    {
        public short hour;
        public short minute;
        public short second;
        public short milisecond;
        public short day;
        public short month;
        public short year;
        public short day_of_week;
    }

    // дата и время в буфере программы: год, месяц, день, часы, минуты, секунды
    public struct DATETIME
    {
        public short year;
        public short month;
        public short day;
        public short hour;
        public short minute;
        public short second;
    }

    // коррекция часов на заданное число секунд
    public struct CORRECTION
    {
        public int second;
    }

    // буферы программы под текст события (UTF-16)
    public struct EVENT_VALUE
    {
        public IntPtr name;
        public IntPtr value1;
        public IntPtr value2;
    }

    public struct EVENT_VALUE_DESC
    {
        public int captionID;
        public int viewerType;
    }

    public unsafe struct COMMAND_VALUE
    {
        public void* pValue;
    }

    // описание редактора (и просмотра): вид @0, число пунктов словаря @4
    [StructLayout(LayoutKind.Explicit)]
    public struct EDITOR_DESC
    {
        [FieldOffset(0)] public byte type;
        [FieldOffset(4)] public int itemCount;
    }

    public struct REFRESH_VIEW
    {
        public int configID;
        public int groupID;
    }

    public struct DATA_INFO
    {
        public int mcCount;
        public int tarifCount;
    }

    public struct MC_INFO
    {
        public int captionID;
        public int unit;
    }

    // строка информации: заголовок и буфер программы под значение (UTF-16)
    public struct INFO_DESC
    {
        public int captionID;
        public IntPtr value;
    }
}

namespace ZALTETRA
{
    /// <summary>
    /// Буфер программы под одно значение параметра настройки: число (double или целое), текст
    /// (UTF-16) и признак noRead = 1 - значение не читать.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 32)]
    public struct CONFIG_VALUE
    {
        [FieldOffset(0)] public double doubleValue;
        [FieldOffset(8)] public long intValue;
        [FieldOffset(16)] public IntPtr text;
        [FieldOffset(24)] public byte noRead;
    }
}
