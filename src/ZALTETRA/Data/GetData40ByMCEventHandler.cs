/*
 * Callback signature that fills a list of CData40 items for a session.
 */
using System;
using System.Collections.Generic;

namespace ZALTETRA
{
namespace Data
{
    public unsafe delegate void GetData40ByMCEventHandler(SESSION Session, List<CData40> datas, void* pProcessCallBack, Boolean* IsOpenSes);
    }
}
