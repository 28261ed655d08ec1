/*
 * Callback signature that fills a list of CData items for a session.
 */
using System;
using System.Collections.Generic;

namespace ZALTETRA
{
namespace Data
{
    public unsafe delegate void GetDataByMCEventHandler(SESSION Session, List<ZALTETRA.Data.CData> datas, void* pProcessCallBack, Boolean* IsOpenSes);
    }
}
