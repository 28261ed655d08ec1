using System;
using System.Collections.Generic;
using ZALTETRA;
using ZALTETRA.Data;

namespace v2
{
  // Чтение мгновенных значений по DLMS
  unsafe partial class ReadDataSMPQual
  {
    // Каналы mcFirst..mcLast по тарифу tarifIndex - значения регистров obises по порядку
    void GetDLMSDatasByGroupMCID(String[] obises, int tarifIndex, int mcFirst, int mcLast, SESSION Session, List<CData> datas, void* pProcessCallBack, Boolean* IsOpenSes)
    {
      ReadDataTools.ReadRegisters(obises, tarifIndex, mcFirst, mcLast, Session, datas);
    }

    void GetDLMSDatasByGroupMCID40(String[] obises, int tarifIndex, int mcFirst, int mcLast, SESSION Session, List<CData40> datas, void* pProcessCallBack, Boolean* IsOpenSes)
    {
      ReadDataTools.ReadRegisters(obises, tarifIndex, mcFirst, mcLast, Session, datas);
    }
  }
}
