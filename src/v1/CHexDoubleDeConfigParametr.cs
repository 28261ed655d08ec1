using System;
using System.Collections.Generic;
using ZALTETRA;
using ZALTETRA.Config;
namespace v1
{
    unsafe class CHexDoubleDeConfigParametr
    {
        /// <summary>
        /// Returns an empty list when the stored value's noRead flag is 1, so nothing is
        /// requested; otherwise it asks for "name()".
        /// </summary>
        public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<string> _result = new List<string>();
            CONFIG_VALUE* _pValue;
            _pValue = (CONFIG_VALUE*)ConfigSection.GetValueFromDict(cValueList, ConfigID, GroupID, ParameterID, 0);
            // The noRead flag lies at byte offset 24 of the value block returned for this parameter.
            if (_pValue->noRead == 1) return _result;
            _result.Add(string.Format("{0}()", sender.paramName));
            return _result;
        }
    }
}
