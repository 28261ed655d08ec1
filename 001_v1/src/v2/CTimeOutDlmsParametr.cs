using System;
using System.Collections.Generic;
using ZALTETRA;
using ZALTETRA.Config;

namespace v2
{
    unsafe partial class CTimeOutDlmsParametr
    {
        public static void ReadProtValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { }
        public static void WriteProtValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { }
        public static void ReadTimeOutValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { }
        public static void WriteTimeOutValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { }
    }
}
