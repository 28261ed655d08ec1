/*
 * Callback signature for item-level reads that fill a CData list for a session.
 */
using System;
using System.Collections.Generic;

namespace ZALTETRA
{
namespace Data
{
    public unsafe delegate void GetDataItemEventHandler(SESSION Session, List<CData> datas, void* pProcessCallBack, Boolean* IsOpenSes);
    }
}
