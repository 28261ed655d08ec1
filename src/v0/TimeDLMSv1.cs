/*
 * Reads, sets and corrects a meter clock, choosing on each call between a DLMS path and an IEC
 * text-command path by dll.ProtocolType. The read paths return a DateTime that GetDateTime copies
 * field by field into the caller's local DT structure.
 */
using static ce308.Prot;
using ZALTETRA;
namespace v0
{
    partial class TimeDLMSv1 : ITPO_Time
    {
        public unsafe virtual void GetDateTime(SESSION Session, DT* pGMT, DT* pLocal, byte* pZone, byte* pDst)
        {
            System.DateTime dt;

            if (dll.ProtocolType == ce308.ProtocolTypes.DLMS)
                dt = GetDateTimeDLMS(Session);
            else
                dt = GetDateTimeIEC(Session);

            // Only pLocal is filled; milliseconds, zone and DST are always written as 0, whatever
            // the meter returned.
            pLocal->hour = (short)dt.Hour;
            pLocal->minute = (short)dt.Minute;
            pLocal->second = (short)dt.Second;
            pLocal->milisecond = 0;
            pLocal->day = (short)dt.Day;
            pLocal->month = (short)dt.Month;
            pLocal->year = (short)dt.Year;
            pLocal->day_of_week = ZALTETRA.Tools.GetDayOfWeek_toZALTETRA(dt);
            *pDst = 0;
            *pZone = 0;
        }

        public virtual void SetDateTime(SESSION Session, DATETIME GMT, DATETIME Local)
        {
            if (dll.ProtocolType == ce308.ProtocolTypes.DLMS)
                SetDateTimeDLMS(Session, GMT, Local);
            else
                SetDateTimeIEC(Session, GMT, Local);
        }

        public virtual unsafe void TimeCorrection(SESSION Session, CORRECTION* correction)
        {
            if (dll.ProtocolType == ce308.ProtocolTypes.DLMS)
                TimeCorrectionDLMS(Session, correction);
            else
                TimeCorrectionIEC(Session, correction);
        }


        #region private DLMS
        System.DateTime GetDateTimeDLMS(SESSION Session)
        {
            // The session is opened and closed around the single clock read, so every call uses
            // its own session.
            dll.dlms_OpenSession(Session);
            System.DateTime dt = dll.dlms_ReadIC8(Session, ClockObis);
            dll.dlms_CloseSession(Session);
            return dt;

        }
        #endregion

        #region private IEC
        System.DateTime GetDateTimeIEC(SESSION Session)
        {
            System.DateTime meterTime = new System.DateTime();
            // requestStart is taken before the session opens, so the latency added at the end
            // covers opening, reading and closing.
            System.DateTime requestStart = System.DateTime.Now;
            dll.OpenSesWhithIdentif(Session, true);

            dll.Read("WATCH()");
            dll.CloseSes();
            char[] separators = { ':', '-', '.', ',' };
            // The first reply value is split on ':', '-', '.' and ','. Fields 0-2 give hour,
            // minute and second, field 3 is skipped, and fields 4-6 give day, month and a
            // two-digit year; a year field of 21 becomes 2021.
            string[] s = dll.valuesArr[0].Split(separators);
            int h, mi, sec, y, month, day;
            h = int.Parse(s[0]);
            mi = int.Parse(s[1]);
            sec = int.Parse(s[2]);
            day = int.Parse(s[4]);
            month = int.Parse(s[5]);
            y = int.Parse(s[6]);

            // A non-numeric field makes int.Parse throw, and an impossible day or month makes this
            // constructor throw.
            meterTime = new System.DateTime(y + 2000, month, day, h, mi, sec);
            // The elapsed time since requestStart is added so the result approximates the meter
            // clock at return rather than at request.
            meterTime += System.DateTime.Now - requestStart;
            return meterTime;
        }
        #endregion
    }
}
