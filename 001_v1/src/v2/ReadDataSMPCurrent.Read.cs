using System;
using System.Collections.Generic;
using ZALTETRA;
using ZALTETRA.Data;

namespace v2
{
  unsafe partial class ReadDataSMPCurrent
  {
    void GetCurrAPlus(SESSION Session, List<CData> datas, void* pProcessCallBack, Boolean* IsOpenSes) { }
    void GetCurrSummChanel(SESSION Session, List<CData> datas, void* pProcessCallBack, Boolean* IsOpenSes) { }
  }
}
