/*
 * Callback signature that delivers Count INFO_DESC entries for a session through a pointer.
 */
using ZALTETRA;

namespace ZALTETRA
{
namespace Information
{
    public unsafe delegate void GetInformationEventHandler(SESSION Session, INFO_DESC* pInfo, uint Count, void* pProcessCallBack);
    }
}
