/*
 * Turns stored journal events into display rows and numeric codes. Both overrides look up an event
 * by EventID in list and write its timestamp through the DATETIME pointer. GetJournalEventDesc
 * then builds a numbered name from a caption table and chooses a label and a value format from the
 * event code. GetJournalEventCode packs the event code together with SourceID. SecToDT formats
 * second counts for the duration-style values.
 */
using System;
using ZALTETRA;
using ZALTETRA.Journal;

namespace v2
{
    partial class Journal_SMP : JSource
    {
        protected uint lastIndex;
        /// <summary>
        /// Both overrides take their events from here by EventID, so it must be set before either
        /// runs, or the GetEvent call fails on null.
        /// </summary>
        protected JournalEventList list;

        /// <summary>
        /// Formats a second count as hours:minutes:seconds, with two-digit minutes and seconds and
        /// with hours neither padded nor capped. Example: 3725 gives hh 1, a remainder of 125, m 2
        /// and s 3725 - 62*60 = 5, so the result is "1:02:05".
        /// </summary>
        public static string SecToDT(UInt64 sec)
        {

            UInt64 hh;
            hh = sec / 3600;
            UInt64 m;
            UInt64 s;
            s = sec - hh * 3600;
            m = s / 60;
            // Seconds are recomputed from the full count. This equals sec modulo 60, which is the
            // same as the remainder within the hour.
            s = sec - (sec / 60) * 60;

            return string.Format("{0}:{1:D2}:{2:D2}", hh, m, s);
        }

        public override unsafe void GetJournalEventDesc(int EventID, DATETIME* pEventDT, EVENT_VALUE* pValue, uint Count)
        {
            JournalEvent @event = list.GetEvent(EventID);
            
            DateTime dt = @event.GetDT();
            Tools.SetDateToBuffer(pEventDT, dt);

            string text;

            // Codes below 126 have a caption at 8749 plus the code. For example, code 10 uses
            // caption 8759 and produces "10. " followed by that caption. Higher codes show only
            // the number.
            if (@event.Gethex8() < 126)
            {

                text = @event.Gethex8().ToString() + ". " + Tools.GetCaption(8749 + (int)@event.Gethex8());
            }
            else
            {
                text = @event.Gethex8().ToString() + ". ";
            }
                // The name is written for every event, even when no switch case below matches.
                Tools.StrToWchar(text, pValue->name);

            // Cases are keyed by the code minus 5, so case 0 is code 5 and case 117 is code 122.
            // Each case writes a label to value1 and the value to value2. Codes with no case leave
            // both fields untouched.
            switch ((@event.Gethex8() - 5))
            {
                case 0:

                    Tools.StrToWchar(Tools.GetCaption(8901), pValue->value1);
                    Tools.StrToWchar(@event.Gethex32(), pValue->value2);
                    break;
                case 1:
                    Tools.StrToWchar(Tools.GetCaption(8900), pValue->value1);
                    Tools.StrToWchar(@event.Gethex32(), pValue->value2);
                    break;
                // In this case and in the SecToDT cases below, the value text goes through
                // UInt64.Parse. That call throws if the text is not an unsigned decimal number.
                case 117:
                    Tools.StrToWchar(Tools.GetCaption(8915), pValue->value1);
                    Tools.StrToWchar(SecToDT(UInt64.Parse(@event.Gethex32())), pValue->value2);
                    break;
                // This group of codes shares one label and shows the raw Gethex32 text as its
                // value. For example, case 2 is code 7.
                case 2:
                case 9:
                case 4:
                case 5:
                case 10:
                case 13:
                case 7:
                case 22:
                case 32:
                case 40:
                case 38:
                case 45:
                case 51:
                case 25:
                case 18:
                case 19:
                case 24:
                case 26:
                case 27:
                case 28:
                case 37:
                case 30:
                case 31:
                case 33:
                case 35:
                case 36:
                case 47:
                case 34:
                case 39:
                case 29:
                case 44:
                case 48:
                case 49:
                case 50:
                case 52:
                case 46:
                case 15:
                case 11:
                case 12:
                case 14:
                case 16:
                case 20:
                case 17:
                case 21:
                case 6:
                case 8:
                case 3:
                    Tools.StrToWchar(Tools.GetCaption(8902), pValue->value1);
                    Tools.StrToWchar(@event.Gethex32(), pValue->value2);
                    break;
                // A second group with a shared label, again showing the raw text.
                case 87:
                case 41:
                case 54:
                case 53:
                    Tools.StrToWchar(Tools.GetCaption(8903), pValue->value1);
                    Tools.StrToWchar(@event.Gethex32(), pValue->value2);    
                    break;

                // From here on, each case has its own label and shows the value as h:mm:ss through
                // SecToDT.
                case 84:
                    Tools.StrToWchar(Tools.GetCaption(8908), pValue->value1);
                    Tools.StrToWchar(SecToDT(UInt64.Parse(@event.Gethex32())), pValue->value2);
                    break;
                case 74:
                    Tools.StrToWchar(Tools.GetCaption(8905), pValue->value1);
                    Tools.StrToWchar(SecToDT(UInt64.Parse(@event.Gethex32())), pValue->value2);
                    break;
                
                case 86:
                    Tools.StrToWchar(Tools.GetCaption(8910), pValue->value1);
                    Tools.StrToWchar(SecToDT(UInt64.Parse(@event.Gethex32())), pValue->value2);
                    break;
                case 62:
                    Tools.StrToWchar(Tools.GetCaption(8906), pValue->value1);
                    Tools.StrToWchar(SecToDT(UInt64.Parse(@event.Gethex32())), pValue->value2);
                    break;
                case 76:
                    Tools.StrToWchar(Tools.GetCaption(8907), pValue->value1);
                    Tools.StrToWchar(SecToDT(UInt64.Parse(@event.Gethex32())), pValue->value2);
                    break;
                case 58:
                    Tools.StrToWchar(Tools.GetCaption(8914), pValue->value1);
                    Tools.StrToWchar(SecToDT(UInt64.Parse(@event.Gethex32())), pValue->value2);
                    break;
                case 60:
                    Tools.StrToWchar(Tools.GetCaption(8911), pValue->value1);
                    Tools.StrToWchar(SecToDT(UInt64.Parse(@event.Gethex32())), pValue->value2);
                    break;
                case 64:
                    Tools.StrToWchar(Tools.GetCaption(8912), pValue->value1);
                    Tools.StrToWchar(SecToDT(UInt64.Parse(@event.Gethex32())), pValue->value2);
                    break;
                case 78:
                    Tools.StrToWchar(Tools.GetCaption(8913), pValue->value1);
                    Tools.StrToWchar(SecToDT(UInt64.Parse(@event.Gethex32())), pValue->value2);
                    break;
                case 56:
                    Tools.StrToWchar(Tools.GetCaption(8909), pValue->value1);
                    Tools.StrToWchar(SecToDT(UInt64.Parse(@event.Gethex32())), pValue->value2);
                    break;
                case 72:
                    Tools.StrToWchar(Tools.GetCaption(8904), pValue->value1);
                    Tools.StrToWchar(SecToDT(UInt64.Parse(@event.Gethex32())), pValue->value2);
                    break;
            } 
        }

        /// <summary>
        /// Packs the event code into the low byte and SourceID above it: SourceID 3 with code 10
        /// gives 3*256 + 10 = 778. Codes from different sources stay distinct as long as the event
        /// code is below 256.
        /// </summary>
        public override unsafe void GetJournalEventCode(int EventID, DATETIME* pEventDT, Int64* pCode)
        {
            JournalEvent @event = list.GetEvent(EventID);
            DateTime dt = @event.GetDT();
            Tools.SetDateToBuffer(pEventDT, dt);
            *pCode = @event.Gethex8()+SourceID*256 ;
        }
    }
}
