/*
 * Reads and writes two device configuration values through ConfigIec: PRDLM and TODLM. The four
 * public handlers differ only in the name they pass to the private Read or Write, and none of them
 * uses its sender or callback argument. Read takes the first string that ConfigIec.Read returns
 * and stores it as a long in the intValue of the slot picked by the config, group and parameter
 * IDs at index 0. Write sends that intValue back as text.
 */
using System;
using System.Collections.Generic;
using ZALTETRA;
using ZALTETRA.Config;
using v1;

namespace v2
{
    // Протокол DLMS прибора (PRDLM: 0 или 1) и его время ожидания в секундах (TODLM)
    unsafe partial class CTimeOutDlmsParametr
    {
        static void Read(string name, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
        {
            // long.Parse throws on text that is not a whole number, and nothing here catches the
            // error, so it reaches the caller.
            ConfigIec.Value(cValueList, ConfigID, GroupID, ParameterID, 0)->intValue = long.Parse(ConfigIec.Read(Session, name)[0]);
        }

        static void Write(string name, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
        {
            // The number goes out as its decimal text; for example, a stored 5 is written as "5"
            // under the given name.
            ConfigIec.Write(Session, name, ConfigIec.Value(cValueList, ConfigID, GroupID, ParameterID, 0)->intValue.ToString());
        }

        public static void ReadProtValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            Read("PRDLM", Session, ConfigID, GroupID, ParameterID, cValueList);
        }

        public static void WriteProtValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            Write("PRDLM", Session, ConfigID, GroupID, ParameterID, cValueList);
        }

        public static void ReadTimeOutValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            Read("TODLM", Session, ConfigID, GroupID, ParameterID, cValueList);
        }

        public static void WriteTimeOutValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            Write("TODLM", Session, ConfigID, GroupID, ParameterID, cValueList);
        }
    }
}
