using System;
using System.Collections.Generic;
using ZALTETRA;
using ZALTETRA.Data;

namespace v1
{
    unsafe partial class ReadDataQual
    {
        void GetQualData(SESSION Session, List<CData> datas, void* pProcessCallBack, Boolean* IsOpenSes) { }
        void GetQualData40(SESSION Session, List<CData40> datas, void* pProcessCallBack, Boolean* IsOpenSes) { }
        void GetQualData_208(SESSION Session, List<CData> datas, void* pProcessCallBack, Boolean* IsOpenSes) { }
        void GetQualData40_208(SESSION Session, List<CData40> datas, void* pProcessCallBack, Boolean* IsOpenSes) { }
        void GetQualDataAsymmetry(SESSION Session, List<CData> datas, void* pProcessCallBack, Boolean* IsOpenSes) { }
        void GetQualData40Asymmetry(SESSION Session, List<CData40> datas, void* pProcessCallBack, Boolean* IsOpenSes) { }
    }
}
