/*
 * Reads the device clock over DLMS and reports it as local time. The time zone and daylight flag
 * are written as 0, and the GMT output is left untouched.
 */
using System;
using static ce308.Prot;
using ZALTETRA;

namespace v2
{
    partial class TimeIecDlms : ITPO_Time
    {
        public unsafe virtual void GetDateTime(SESSION Session, DT* pGMT, DT* pLocal, byte* pZone, byte* pDst)
        {
            DateTime devicetime = GetDateTimeDLMS(Session); 
            pLocal->hour = (short)(devicetime.Hour);
            pLocal->minute = (short)(devicetime.Minute);
            pLocal->second = (short)(devicetime.Second);
            pLocal->milisecond = 0;
            pLocal->day = (short)(devicetime.Day);
            pLocal->month = (short)(devicetime.Month);
            pLocal->year = (short)(devicetime.Year);
            pLocal->day_of_week = Tools.GetDayOfWeek_toZALTETRA(devicetime);

            *pDst = 0;
            *pZone = 0;
        }

        /// <summary>
        /// Opens a session, reads the clock, records the PC time right after the read and closes
        /// the session. It then adds the time the close took to the device time. Example: a close
        /// that takes 0.2 s moves the returned time 0.2 s later.
        /// </summary>
        private DateTime GetDateTimeDLMS(SESSION Session)
        {
            DateTime DevTime;
            TimeSpan DiffTime;
            DateTime Pcdatetime;

            dll.dlms_OpenSession(Session);
            DevTime = dll.dlms_ReadIC8(Session, "0.0.1.0.0.255");
            Pcdatetime = DateTime.Now;
            dll.dlms_CloseSession(Session);
            DiffTime = DateTime.Now - Pcdatetime;

            return (DevTime + DiffTime);
        }
    }
}
