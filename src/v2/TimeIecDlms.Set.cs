using ZALTETRA;
using v0;

namespace v2
{
    // установка и коррекция часов - по DLMS, как и чтение
    partial class TimeIecDlms
    {
        public virtual void SetDateTime(SESSION Session, DATETIME GMT, DATETIME Local)
        {
            TimeDLMSv1.SetDateTimeDLMS(Session, GMT, Local);
        }

        public virtual unsafe void TimeCorrection(SESSION Session, CORRECTION* correction)
        {
            TimeDLMSv1.TimeCorrectionDLMS(Session, correction);
        }
    }
}
