/*
 * Wraps the protocol library used for a meter session and keeps the results of group reads. The
 * constructor and ReleaseLib both put every function handle and the library handle into the
 * unloaded state. The library handle is static, so all instances share it. The single Prot.dll
 * instance is what other code calls, for example the group read in Info.GetInformation and the
 * groupValues lookup in InfoSnumb.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using System.Windows.Forms;

using ZALTETRA;
using ZALTETRA.ES;
using ce308.ExtMeter;

namespace ce308
{
    // дескриптор dll
    public partial class Protocol : IDisposable
    {
        // если при запросе возникла ошибка завершить работу с устройством (выход из сессии)
        public static bool CloseByError = true;

        // информационные текста : адреса, заводские номера и тп
        public MeterInfo Info = null;

        // таблица обработанных комманд 
        public List<string> commandArr = new List<string>();

        public List<string> valuesArr = new List<string>();

        // таблица для организации чтения комманд группой
        public Dictionary<string, string[]> groupValues = new Dictionary<string, string[]>();

        /// <summary>
        /// Static, so freeing it through one instance unloads the library for every instance.
        /// </summary>
        static IntPtr hProt = IntPtr.Zero;

        private int prot_type = 0;

        // группой читать или по отдельности
        private bool checkGroup = false;

        [DllImport("kernel32.dll")]
        static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// All function handles start at zero, the same state that ReleaseLib restores, and
        /// groupValues is replaced with a new empty dictionary.
        /// </summary>
        public Protocol()
        {
            GetErrorDescription = 0;
            GetPackage = 0;
            SendPackage = 0;
            SetCommunications = 0;
            SendBroadCast = 0;
            GetSetting = 0;

            fGetErrorDescription = 0;
            fDLMS_OpenSession = 0;
            fDLMS_CloseSession = 0;
            fDLMS_SendGetData = 0;
            fDLMS_GetData = 0;
            fDLMS_SetData = 0;
            fDLMS_ExecuteAction = 0;
            fSendToDLMS = 0;

            hProt = IntPtr.Zero;

            Info = new MeterInfo();
            // читать группой
            checkGroup = false;
            groupValues = new Dictionary<string, string[]>();
        }

        void ReleaseLib()
        {
            // FreeLibrary is called only for a loaded handle. The handle and all function entries
            // are then zeroed, so a second release does nothing.
            if (hProt != IntPtr.Zero)
                FreeLibrary(hProt);

            hProt = IntPtr.Zero;

            GetErrorDescription = 0;
            GetPackage = 0;
            SendPackage = 0;
            SetCommunications = 0;
            SendBroadCast = 0;
            GetSetting = 0;

            fGetErrorDescription = 0;
            fDLMS_OpenSession = 0;
            fDLMS_CloseSession = 0;
            fDLMS_SendGetData = 0;
            fDLMS_GetData = 0;
            fDLMS_SetData = 0;
            fDLMS_ExecuteAction = 0;
            fSendToDLMS = 0;
        }

        void FreeProtocol()
        {
            ReleaseLib();
        }

        public ProtocolSettings ProtocolSetting
        {
            get
            {
                return GetProtocolSettings();
            }
        }

        /// <summary>
        /// Any nonzero prot_type reports DLMS; zero reports BLANCK.
        /// </summary>
        public ProtocolTypes ProtocolType
        {
            get
            {
                // DLMS
                if (prot_type != 0)
                    return ProtocolTypes.DLMS;
                else
                    return ProtocolTypes.BLANCK;
            }
        }

        // группой читать
        public bool IsGroupRead
        {
            get
            {
                // Settings are fetched anew on each access, so the flag follows the current
                // settings rather than a cached value.
                var s = GetProtocolSettings();
                return s.HasFlag(ProtocolSettings.GroupRead);
            }
        }

        public bool IsPLC
        {
            get
            {
                var s = GetProtocolSettings();
                return s.HasFlag(ProtocolSettings.Plc);
            }
        }



        public void dlms_SendGetData(SESSION Session, ObisCode Obis, byte ic, byte attrIndex)
        {
            // This overload passes 0 as the last argument of the five-argument form.
            dlms_SendGetData(Session, Obis, ic, attrIndex, 0);
        }

        public void dlms_Write(SESSION Session, string obis, byte ic, byte attrIndex, IntPtr dlms_un)
        {
            dlms_Write(Session, obis, ic, attrIndex, 0, dlms_un);
        }



        private void Exchange(string str)
        {
            // Send must come first, because the answer returned by Get is converted only after the
            // request has gone out.
            Send(str);
            ConvertAnswer(Get());
        }


        #region IDisposable Members
        protected virtual void Dispose(bool disposing)
        {
            // Either value of disposing releases the library.
            if (disposing != false)
                FreeProtocol();
            else
            {
                FreeProtocol();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

    }

    // глобальный объект
    public class Prot
    {
        /// <summary>
        /// Created once by the static field initializer and shared by all callers.
        /// </summary>
        public static Protocol dll = new Protocol();
    }

}
