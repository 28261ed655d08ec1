/*
 * Sets and shifts the device clock in two ways. The DLMS methods write the clock object
 * 0.0.1.0.0.255, either with a given local time or with the current clock plus a correction. The
 * IEC methods send a WATCH or CTIME command instead. Each method opens its own session and closes
 * it after its exchange, so callers need no particular order between them.
 */
using System;
using ZALTETRA;
using static ce308.Prot;

namespace v0
{
    /// <summary>
    /// Установка и коррекция часов прибора: по DLMS - объект часов 0.0.1.0.0.255, по МЭК - WATCH()
    /// в виде "чч:мм:сс,дн,ДД.ММ.ГГ" (дн - день недели) и CTIME(±секунды).
    /// </summary>
    partial class TimeDLMSv1
    {
        const string ClockObis = "0.0.1.0.0.255";

        #region DLMS
        internal static void SetDateTimeDLMS(SESSION Session, DATETIME GMT, DATETIME Local)
        {
            dll.dlms_OpenSession(Session);
            // Only the local time is converted and written to the clock object; no time-zone shift
            // is applied here.
            dll.dlms_WriteIC8(Session, ClockObis, Tools.ToDateTime(Local));
            dll.dlms_CloseSession(Session);
        }

        internal static unsafe void TimeCorrectionDLMS(SESSION Session, CORRECTION* correction)
        {
            dll.dlms_OpenSession(Session);
            // The correction is relative: the clock is read, the signed seconds are added, and the
            // result is written back in the same session. For example, 12:00:00 with second = -30
            // becomes 11:59:30.
            DateTime dt = dll.dlms_ReadIC8(Session, ClockObis);
            dll.dlms_WriteIC8(Session, ClockObis, dt.AddSeconds(correction->second));
            dll.dlms_CloseSession(Session);
        }
        #endregion

        #region IEC
        void SetDateTimeIEC(SESSION Session, DATETIME GMT, DATETIME Local)
        {
            DateTime dt = Tools.ToDateTime(Local);
            dll.OpenSesWhithIdentif(Session, false);
            // The same DateTime fills the time part and the date part. The day-of-week value
            // between them comes from Tools.GetDayOfWeek_toZALTETRA.
            dll.Write(string.Format("WATCH({0:HH:mm:ss},{1},{0:dd.MM.yy})", dt, Tools.GetDayOfWeek_toZALTETRA(dt)));
            dll.CloseSes();
        }

        unsafe void TimeCorrectionIEC(SESSION Session, CORRECTION* correction)
        {
            dll.OpenSesWhithIdentif(Session, false);
            // The device applies the signed shift itself, so no read is needed first; a shift of
            // -30 goes out as CTIME(-30).
            dll.Write(string.Format("CTIME({0})", correction->second));
            dll.CloseSes();
        }
        #endregion
    }
}
