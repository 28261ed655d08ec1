/*
 * Callback signature that writes data information for a session through a DATA_INFO pointer.
 */
using System;

namespace ZALTETRA
{
namespace Data
{
    public unsafe delegate void GetDataInfoEventHandler(SESSION Session, DATA_INFO* pDataInfo, Boolean* IsOpenSes);
    }
}
