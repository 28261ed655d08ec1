/*
 * Loads a protocol library by path and calls its cdecl exports through function pointers. Two
 * kinds of exchange run over one stored session: text IEC commands and DLMS attribute reads and
 * writes. Every export's return code goes through Check, which throws with the library's error
 * text. A caller must call LoadLib first, then open a session (OpenSesWhithIdentif or
 * dlms_OpenSession) before sending, then close it. IEC replies are parsed into the shared
 * valuesArr, groupValues and commandArr; DLMS replies come back as VARVALUE_CS.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using ZALTETRA;
using ce308.ExtMeter;

namespace ce308
{
    /// <summary>
    /// Вторая половина Protocol: загрузка библиотеки протокола и обмен с прибором через нее.
    /// Функции библиотеки (cdecl) возвращают код ошибки, 0 - успех.
    /// </summary>
    public unsafe partial class Protocol
    {
        // адреса функций библиотеки протокола (0 - не загружена)
        nint GetErrorDescription, GetPackage, SendPackage, SetCommunications, SendBroadCast, GetSetting;
        nint fGetErrorDescription, fDLMS_OpenSession, fDLMS_CloseSession, fDLMS_SendGetData,
             fDLMS_GetData, fDLMS_SetData, fDLMS_ExecuteAction, fSendToDLMS;

        // сессия МЭК, открытая OpenSesWhithIdentif
        SESSION session;

        /// <summary>
        /// Both Get and dlms_GetData allocate a buffer of this size and pass its length to the
        /// library as the limit for one reply.
        /// </summary>
        const int BufferSize = 4096;

        /// <summary>
        /// Загружает библиотеку протокола (прежняя освобождается) и берет из нее функции.
        /// </summary>
        public void LoadLib(string fileName, ProtocolTypes protType)
        {
            // The previous library is released before hProt is overwritten by the new handle.
            ReleaseLib();
            hProt = (IntPtr)ZALTETRABridge.NativeMethods.LoadLibrary(fileName);
            if (hProt == IntPtr.Zero)
                throw new Exception("Не удалось загрузить " + fileName);

            // Function throws on the first missing export, so the library must export all ten
            // names, or loading stops partway.
            GetErrorDescription = Function("GetErrorDescription");
            GetPackage = Function("GetPackage");
            SendPackage = Function("SendPackage");
            SetCommunications = Function("SetCommunications");
            GetSetting = Function("GetSetting");
            fDLMS_OpenSession = Function("DLMS_OpenSession");
            fDLMS_CloseSession = Function("DLMS_CloseSession");
            fDLMS_SendGetData = Function("DLMS_SendGetData");
            fDLMS_GetData = Function("DLMS_GetData");
            fDLMS_SetData = Function("DLMS_SetData");
            // prot_type is set last, only after every export has been found.
            prot_type = (int)protType;
        }

        nint Function(string name)
        {
            nint f = (nint)ZALTETRABridge.NativeMethods.GetProcAddress((void*)hProt, name);
            if (f == 0)
                throw new Exception("Нет функции " + name);
            return f;
        }

        ProtocolSettings GetProtocolSettings()
        {
            // GetSetting is still 0 before any library has loaded, and None is reported then.
            if (GetSetting == 0)
                return ProtocolSettings.None;
            return (ProtocolSettings)((delegate* unmanaged[Cdecl]<int>)GetSetting)();
        }

        // ошибка библиотеки: по CloseByError сессия закрывается, затем исключение с описанием
        void Check(uint code)
        {
            if (code == 0)
                return;
            // The description is read first. The close call's own return code is ignored, so the
            // exception always carries the original error text.
            string text = Marshal.PtrToStringAnsi((IntPtr)((delegate* unmanaged[Cdecl]<uint, sbyte*>)GetErrorDescription)(code));
            if (CloseByError)
                ((delegate* unmanaged[Cdecl]<IntPtr, int, uint>)SetCommunications)(session.address, 0);
            throw new Exception(text);
        }

        #region МЭК
        /// <summary>
        /// Открывает сессию с идентификацией прибора: readOnly - только чтение, иначе с паролем
        /// на запись.
        /// </summary>
        public void OpenSesWhithIdentif(SESSION Session, bool readOnly)
        {
            // The session is stored before the call, so if the call fails, Check's CloseByError
            // path closes this same session.
            session = Session;
            // The mode is 1 for read-only and 2 for write access; CloseSes sends 0 to close.
            Check(((delegate* unmanaged[Cdecl]<IntPtr, int, uint>)SetCommunications)(Session.address, readOnly ? 1 : 2));
        }

        public void CloseSes()
        {
            Check(((delegate* unmanaged[Cdecl]<IntPtr, int, uint>)SetCommunications)(session.address, 0));
        }

        // чтение параметра: значения ответа в valuesArr
        public void Read(string param)
        {
            Exchange(param);
        }

        public void Write(string param)
        {
            Exchange(param);
        }

        /// <summary>
        /// Чтение группой: "SNUMB()MODEL()..." в своей сессии; значения ответа - в groupValues
        /// по имени параметра.
        /// </summary>
        public void ReadGroup(SESSION Session, string cmd)
        {
            // If Exchange throws, CloseSes is skipped, and only Check's CloseByError path closes
            // the session.
            groupValues.Clear();
            OpenSesWhithIdentif(Session, true);
            Exchange(cmd);
            CloseSes();
        }

        void Send(string str)
        {
            byte[] data = Encoding.ASCII.GetBytes(str);
            fixed (byte* p = data)
                Check(((delegate* unmanaged[Cdecl]<IntPtr, byte*, int, uint>)SendPackage)(session.address, p, data.Length));
        }

        string Get()
        {
            byte[] buffer = new byte[BufferSize];
            int length;
            // The library writes the reply length into length, and only that many bytes are
            // decoded as ASCII.
            fixed (byte* p = buffer)
                Check(((delegate* unmanaged[Cdecl]<IntPtr, byte*, int, int*, uint>)GetPackage)(session.address, p, buffer.Length, &length));
            return Encoding.ASCII.GetString(buffer, 0, length);
        }

        /// <summary>
        /// Ответ "ИМЯ(знач)(знач)ИМЯ2(знач)": значения по порядку в valuesArr, по имени в
        /// groupValues, имена в commandArr. Ответ "(ERR...)" - ошибка прибора.
        /// </summary>
        void ConvertAnswer(string answer)
        {
            valuesArr.Clear();
            // A reply that begins with "(ERR" is rejected before any parsing, with valuesArr
            // already cleared.
            if (answer.StartsWith("(ERR"))
                throw new Exception("Прибор ответил ошибкой " + answer);

            int pos = 0;
            while (pos < answer.Length)
            {
                // Text after the last ')' that has no '(' ends the loop and is dropped.
                int open = answer.IndexOf('(', pos);
                if (open < 0)
                    break;
                string name = answer.Substring(pos, open - pos);
                var values = new System.Collections.Generic.List<string>();
                // Adjacent bracket groups belong to one name. For example, "SNUMB(123)MODEL(A)(B)"
                // gives SNUMB→["123"] and MODEL→["A","B"], and valuesArr becomes ["123","A","B"].
                while (open < answer.Length && answer[open] == '(')
                {
                    // A '(' with no matching ')' makes close -1, and Substring then throws.
                    int close = answer.IndexOf(')', open);
                    values.Add(answer.Substring(open + 1, close - open - 1));
                    open = close + 1;
                }
                valuesArr.AddRange(values);
                // A name that repeats in one reply replaces its earlier entry in groupValues,
                // while valuesArr keeps both sets of values.
                groupValues[name] = values.ToArray();
                commandArr.Add(name);
                pos = open;
            }
        }
        #endregion

        #region DLMS
        public void dlms_OpenSession(SESSION Session)
        {
            Check(((delegate* unmanaged[Cdecl]<IntPtr, uint>)fDLMS_OpenSession)(Session.address));
        }

        public void dlms_CloseSession(SESSION Session)
        {
            Check(((delegate* unmanaged[Cdecl]<IntPtr, uint>)fDLMS_CloseSession)(Session.address));
        }

        // запрос атрибута объекта; ответ берет dlms_GetData
        public void dlms_SendGetData(SESSION Session, ObisCode Obis, byte ic, byte attrIndex, byte selector)
        {
            // The session is stored so that Check closes this session when CloseByError is set.
            session = Session;
            fixed (byte* o = Obis.Bytes)
                Check(((delegate* unmanaged[Cdecl]<IntPtr, byte*, byte, byte, byte, uint>)fDLMS_SendGetData)(Session.address, o, ic, attrIndex, selector));
        }

        // значение последнего запроса (A-XDR: тип, затем данные)
        public VARVALUE_CS dlms_GetData(SESSION Session)
        {
            byte[] buffer = new byte[BufferSize];
            int length;
            fixed (byte* p = buffer)
                Check(((delegate* unmanaged[Cdecl]<IntPtr, byte*, int, int*, uint>)fDLMS_GetData)(Session.address, p, buffer.Length, &length));
            fixed (byte* p = buffer)
                return new VARVALUE_CS((IntPtr)p, (uint)length);
        }

        /// <summary>
        /// Запись атрибута: dlms_un - значение в A-XDR (тип, затем данные).
        /// </summary>
        public void dlms_Write(SESSION Session, string obis, byte ic, byte attrIndex, byte selector, IntPtr dlms_un)
        {
            session = Session;
            // The OBIS text is parsed here, so a string that does not have six parts throws
            // FormatException before the library is called.
            fixed (byte* o = new ObisCode(obis).Bytes)
                Check(((delegate* unmanaged[Cdecl]<IntPtr, byte*, byte, byte, byte, byte*, uint>)fDLMS_SetData)(Session.address, o, ic, attrIndex, selector, (byte*)dlms_un));
        }

        /// <summary>
        /// Часы (класс 8, атрибут 2): строка октетов из 12 байт - год (2 байта), месяц, день,
        /// день недели, часы, минуты, секунды, сотые, отклонение (2), статус.
        /// </summary>
        public DateTime dlms_ReadIC8(SESSION Session, string obis)
        {
            dlms_SendGetData(Session, new ObisCode(obis), 8, 2);
            byte[] v = dlms_GetData(Session).value_p;
            // Bytes 0–1 give the year, high byte first (0x07, 0xE8 → 2024). Bytes 2 and 3 give
            // month and day, and byte 4 (day of week) is skipped before hour, minute and second.
            return new DateTime(v[0] * 256 + v[1], v[2], v[3], v[5], v[6], v[7]);
        }

        public void dlms_WriteIC8(SESSION Session, string obis, DateTime dt)
        {
            // Tag 9 is the A-XDR octet-string type and 12 is its length. Next come the year, high
            // byte first, then month, day, day of week, time and hundredths 0. The deviation is
            // 0x8000 (not specified) and the status is 0.
            byte[] v = { 9, 12, (byte)(dt.Year >> 8), (byte)dt.Year, (byte)dt.Month, (byte)dt.Day,
                         (byte)ZALTETRA.Tools.GetDayOfWeek_toZALTETRA(dt), (byte)dt.Hour, (byte)dt.Minute,
                         (byte)dt.Second, 0, 0x80, 0, 0 };
            fixed (byte* p = v)
                dlms_Write(Session, obis, 8, 2, (IntPtr)p);
        }
        #endregion
    }
}
