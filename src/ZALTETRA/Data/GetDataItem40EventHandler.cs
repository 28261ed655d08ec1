/*
 * Callback signature for item-level reads that fill a CData40 list for a session.
 */
using System;
using System.Collections.Generic;

namespace ZALTETRA
{
namespace Data
{
    public unsafe delegate void GetDataItem40EventHandler(SESSION Session, List<CData40> datas, void* pProcessCallBack, Boolean* IsOpenSes);
    }
}
