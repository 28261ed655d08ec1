using System;
using System.Collections.Generic;
using ZALTETRA;
using ZALTETRA.Config;
namespace v1
{
    unsafe class CHexDoubleDeConfigParametr
    {
        /// <summary>
        /// Returns an empty list when byte 24 of the stored value block is 1, so nothing is
        /// requested; otherwise it asks for "name()".
        /// </summary>
        public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<string> _result = new List<string>();
            int* _pValue;
            _pValue = (int*)ConfigSection.GetValueFromDict(cValueList, ConfigID, GroupID, ParameterID, 0);
            // Byte offset 24 into the value block returned for this parameter.
            if (*((byte*)_pValue + 24) == 1) return _result;
            _result.Add(string.Format("{0}()", sender.paramName));
            return _result;
        }
    }
}
