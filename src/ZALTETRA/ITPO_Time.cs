/*
 * Contract for reading, setting and correcting a device clock within a SESSION, with the read
 * results returned through pointers.
 */
namespace ZALTETRA
{
    interface ITPO_Time
    {
        unsafe void GetDateTime(SESSION Session, DT* pGMT, DT* pLocal, byte* pZone, byte* pDst);
        void SetDateTime(SESSION Session, DATETIME GMT, DATETIME Local);
        unsafe void TimeCorrection(SESSION Session, CORRECTION* correction);
    }
}
