/*
 * Stores journal events, each a timestamp with a number, an 8-bit code and a text field, in a list
 * that callers fill and then read by index. The plain AddEvent appends. The two filtered overloads
 * keep only events whose time lies in a closed interval, and they insert those events at the
 * front. A list filled oldest-first through those overloads therefore reads newest-first until
 * Revers flips it. GetEvent returns a placeholder instead of throwing when the index is past the
 * end.
 */
using System;
using System.Collections.Generic;
using ZALTETRA;

namespace ZALTETRA.Journal
{
    class JournalEvent
    {
        private DateTime dt;
        private int numbVal;
        private int hex8;
        private String hex32;

        public JournalEvent(DateTime dt, int numbVal, int hex8, String hex32)
        {
            this.dt = dt;
            this.numbVal = numbVal;
            this.hex8 = hex8;
            this.hex32 = hex32;
        }

        public bool InInterval(DateTime StartDT, DateTime EndDT)
        {
            // Both bounds are inclusive, so an event stamped exactly at EndDT is kept.
            return (this.dt >= StartDT) && (this.dt <= EndDT);
        }

        public DateTime GetDT()
        {
            return this.dt;
        }

        public uint GetEvNumb()
        {
            // The stored int is reinterpreted, so a numbVal of -1 comes back as 4294967295.
            return (uint)this.numbVal;
        }

        public uint Gethex8()
        {
            return (uint)this.hex8;
        }

        public String Gethex32()
        {
            return this.hex32;
        }

        public uint GetEventValue()
        {
            return (uint)this.hex8;
        }
    }

    class JournalEventList
    {
        private List<JournalEvent> eventsList;

        public JournalEventList()
        {
            eventsList = new List<JournalEvent>();
        }

        public bool AddEvent(DateTime dt, int numbVal, int hex8, String hex32)
        {
            this.eventsList.Add(new JournalEvent(dt, numbVal, hex8, hex32));
            return true;
        }

        public bool AddEvent(DateTime dt, int numbVal, int hex8, String hex32, DateTime StartDT, DateTime EndDT)
        {
            JournalEvent jr = new JournalEvent(dt, numbVal, hex8, hex32);

            // An event outside the interval is dropped and false is returned, leaving the list
            // unchanged.
            if (jr.InInterval(StartDT, EndDT))
            {
                this.eventsList.Insert(0, jr);
                return true;
            }
            else
                return false;
        }

        public bool AddEvent(JournalEvent ev, DateTime StartDT, DateTime EndDT)
        {
            if (ev.InInterval(StartDT, EndDT))
            {
                this.eventsList.Insert(0, ev);
                return true;
            }
            else
                return false;

        }

        public void ClearList()
        {
            this.eventsList.Clear();
        }

        public int GetCount()
        {  
            return this.eventsList.Count;
        }

        public JournalEvent GetEvent(int indexEvent)
        {
            // Only indexes past the end are caught here; a negative index still makes the indexer
            // throw.
            if (indexEvent >= this.eventsList.Count)
                return new JournalEvent(new DateTime(2014, 1, 12), 0, 0, "----");

            return this.eventsList[indexEvent];
        }

        public void Revers()
        {
            this.eventsList.Reverse();
        }

        private static uint valID = 0xFFFFFFFF;

        /// <summary>
        /// Matches events whose number, read as uint, equals valID; with valID at 0xFFFFFFFF that
        /// is a stored numbVal of -1.
        /// </summary>
        private static bool FindByID(JournalEvent entity)
        {
            return entity.GetEvNumb() == valID;
        }
    }
}
