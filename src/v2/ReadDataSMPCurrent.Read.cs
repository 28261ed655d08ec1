using System;
using System.Collections.Generic;
using ZALTETRA;
using ZALTETRA.Data;

namespace v2
{
  // Текущая энергия по DLMS: регистры 1.0.C.8.T.255 (C - канал, T - тариф, 0 - сумма)
  unsafe partial class ReadDataSMPCurrent
  {
    // A+ по сумме и тарифам 1..4
    void GetCurrAPlus(SESSION Session, List<CData> datas, void* pProcessCallBack, Boolean* IsOpenSes)
    {
      for (int t = 0; t < 5; t++)
        ReadDataTools.ReadRegisters(new[] { string.Format("1.0.1.8.{0}.255", t) }, t, 0, 0, Session, datas);
      Stamp(Session, datas);
    }

    // A+, A-, R+, R- по сумме тарифов
    void GetCurrSummChanel(SESSION Session, List<CData> datas, void* pProcessCallBack, Boolean* IsOpenSes)
    {
      ReadDataTools.ReadRegisters(new[] { "1.0.1.8.0.255", "1.0.2.8.0.255", "1.0.3.8.0.255", "1.0.4.8.0.255" }, 0, 0, 3, Session, datas);
      Stamp(Session, datas);
    }

    static void Stamp(SESSION Session, List<CData> datas)
    {
      DateTime curDT = ReadDataTools.GetCurrentDTTime(Session);
      foreach (CData data in datas)
        data.DT = curDT;
    }
  }
}
