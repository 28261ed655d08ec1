/*
 * Callback signature that writes MC_INFO for a session through a pointer.
 */
using System;

namespace ZALTETRA
{
namespace Data
{
    public unsafe delegate void GetMCInfoEventHandler(object sender, SESSION Session, Boolean* IsOpenSes, MC_INFO* pDesc);
    }
}
