/*
 * Exposes the functions of a native link-layer DLL as managed methods. InitDLL looks up each
 * export by name and stores it as an unmanaged cdecl function pointer. Each public method pins its
 * managed string or array with fixed, calls the pointer and passes the returned code to Check,
 * which turns any nonzero code into an exception through RiseException. Reads go through Read,
 * which lends the DLL a fixed-size buffer and trims it to the length the DLL reports. The pointers
 * are set only in InitDLL, so it must run before any other call.
 */
using System;
using System.Text;

namespace ZALTETRABridge
{
    public class Communication: ZALTETRA
    {
        public Communication()
        {
            this.Init();
        }

        /// <summary>
        /// FreeDll runs only on explicit disposal, and the finally makes base.Dispose run even if
        /// FreeDll throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                    this.FreeDll();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Функции канального уровня; каждая возвращает код ошибки, 0 - успех.
        private unsafe delegate* unmanaged[Cdecl]<uint> fActivate;
        private unsafe delegate* unmanaged[Cdecl]<uint> fDeActivate;
        private unsafe delegate* unmanaged[Cdecl]<int, byte*, uint> fConnect;
        private unsafe delegate* unmanaged[Cdecl]<byte*, int, uint> fGetModulesDescriptions;
        private unsafe delegate* unmanaged[Cdecl]<byte*, int, int*, uint> fGetSettings;
        private unsafe delegate* unmanaged[Cdecl]<byte*, int, uint> fSetSettings;
        private unsafe delegate* unmanaged[Cdecl]<byte*, int, uint> fSend;
        private unsafe delegate* unmanaged[Cdecl]<byte*, int, int*, uint> fReceive;

        protected override unsafe void InitDLL()
        {
            base.InitDLL();
            // Each cast must match the export's real parameter and return types, because the
            // runtime does not check a function pointer cast against the native signature.
            fActivate = (delegate* unmanaged[Cdecl]<uint>)GetFunction("Activate");
            fDeActivate = (delegate* unmanaged[Cdecl]<uint>)GetFunction("DeActivate");
            fConnect = (delegate* unmanaged[Cdecl]<int, byte*, uint>)GetFunction("Connect");
            fGetModulesDescriptions = (delegate* unmanaged[Cdecl]<byte*, int, uint>)GetFunction("GetModulesDescriptions");
            fGetSettings = (delegate* unmanaged[Cdecl]<byte*, int, int*, uint>)GetFunction("GetSettings");
            fSetSettings = (delegate* unmanaged[Cdecl]<byte*, int, uint>)GetFunction("SetSettings");
            fSend = (delegate* unmanaged[Cdecl]<byte*, int, uint>)GetFunction("Send");
            fReceive = (delegate* unmanaged[Cdecl]<byte*, int, int*, uint>)GetFunction("Receive");
        }

        private void Check(uint code)
        {
            if (code != 0)
            {
                RiseException(code);
            }
        }

        public unsafe void Activate()
        {
            Check(fActivate());
        }

        public unsafe void DeActivate()
        {
            Check(fDeActivate());
        }

        /// <summary>
        /// Открывает (connect = true) или закрывает соединение с модулем id.
        /// </summary>
        public unsafe void Connect(bool connect, string id)
        {
            // Appending "\0" makes a C-style terminated ASCII string, and a null id becomes an
            // empty string before the terminator. The pointer stays pinned only for the call
            // inside the block.
            fixed (byte* p = Encoding.ASCII.GetBytes(id + "\0"))
            {
                // The native side takes an int flag, so true is passed as 1 and false as 0.
                Check(fConnect(connect ? 1 : 0, p));
            }
        }

        /// <summary>
        /// Описания модулей сети, по одному в строке.
        /// </summary>
        public unsafe string[] GetModulesDescriptions()
        {
            byte[] buffer = new byte[BufferSize];
            fixed (byte* p = buffer)
            {
                Check(fGetModulesDescriptions(p, buffer.Length));
            }
            // The text ends at the first zero byte. For example, "A\nB\n" followed by zeros gives
            // "A\nB\n".
            string text = Encoding.ASCII.GetString(buffer, 0, Array.IndexOf(buffer, (byte)0));
            // RemoveEmptyEntries drops the trailing newline and any blank lines, so "A\nB\n" gives
            // two entries.
            return text.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public unsafe byte[] GetSettings()
        {
            return Read(fGetSettings);
        }

        public unsafe void SetSettings(byte[] settings)
        {
            fixed (byte* p = settings)
            {
                Check(fSetSettings(p, settings.Length));
            }
        }

        public unsafe void Send(byte[] data)
        {
            fixed (byte* p = data)
            {
                // For an empty array, fixed yields a null pointer, and it is sent with length 0.
                Check(fSend(p, data.Length));
            }
        }

        /// <summary>
        /// Байты, пришедшие от модуля с прошлого вызова; пустой массив, если их нет.
        /// </summary>
        public unsafe byte[] Receive()
        {
            return Read(fReceive);
        }

        /// <summary>
        /// Байты, которые функция DLL кладет в буфер, сообщая их число.
        /// </summary>
        private unsafe byte[] Read(delegate* unmanaged[Cdecl]<byte*, int, int*, uint> function)
        {
            byte[] buffer = new byte[BufferSize];
            int length;
            fixed (byte* p = buffer)
            {
                // buffer.Length tells the DLL the capacity, and the DLL writes the count of bytes
                // it filled through &length.
                Check(function(p, buffer.Length, &length));
            }
            // The buffer is trimmed to the reported count, so a count of 0 gives an empty array.
            Array.Resize(ref buffer, length);
            return buffer;
        }

        /// <summary>
        /// Caps each read at 4096 bytes per call.
        /// </summary>
        private const int BufferSize = 4096;


    }
}
