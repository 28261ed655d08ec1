using System;
using System.Collections.Generic;
using ZALTETRA;
using ZALTETRA.Config;

namespace v1
{
    unsafe static class CMDENR_Parametr
    {
        public static void BeforWriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { }
        public static void ReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { }
        public static void WriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { }
        public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { return new List<string>(); }
        public static void SetReadValueInOneItem(ConfigParametr sender, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList) { }
    }

    unsafe static class CDoubleDecConfigParametrWithIndex
    {
        public static void ReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { }
        public static void WriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { }
        public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { return new List<string>(); }
        public static void SetReadValueGR(ConfigParametr sender, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList) { }
    }

    unsafe static class CCDUserParametr
    {
        public static void ReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { }
        public static void WriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { }
        public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { return new List<string>(); }
        public static void SetReadValue(ConfigParametr sender, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList) { }
    }

    unsafe static class CDoubleParametr
    {
        public static void ReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { }
        public static void WriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { }
        public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { return new List<string>(); }
        public static void SetReadValue(ConfigParametr sender, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList) { }
    }

    unsafe static class TechCoefParametr
    {
        public static void ReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { }
        public static void WriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { }
        public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { return new List<string>(); }
        public static void SetReadValue(ConfigParametr sender, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList) { }
    }

    unsafe static class CStringParametr
    {
        public static void ReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { }
        public static void WriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { }
        public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { return new List<string>(); }
        public static void SetReadValue(ConfigParametr sender, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList) { }
    }

    unsafe static class CHexParametr
    {
        public static void ReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { }
        public static void WriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { }
        public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { return new List<string>(); }
        public static void SetReadValue(ConfigParametr sender, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList) { }
    }

    unsafe static class CPSWParametr
    {
        public static void WriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack) { }
    }
}
