/*
 * Holds one meter's ID, serial number, type, state text and list position as plain settable
 * properties.
 */
using System;

namespace ScanWRMNet
{
    class IDInfo
    {
        public IDInfo(string id, string sn) 
        { 
            this.id = id; 
            this.sn = sn;
            state = "";
            // Both constructors start Index at -1 and State as an empty string.
            index = -1;
        }

        public IDInfo() 
        {
            id = "";
            this.sn = "";
            state = "";
            index = -1;
        }

        /// <summary>
        /// Neither constructor sets meterType, so MeterType is null until assigned, unlike the
        /// other strings.
        /// </summary>
        public string MeterType 
        { 
            get
            {
                return this.meterType;
            }
            set { this.meterType = value; }
        }

        public int Index 
        {
            get
            {
                return this.index;
            }
            set { this.index = value; }
        
        }

        public string ID { 
            get {
                return this.id;
            }

            set { this.id = value; }
        }
        
        public string SN {
            get { return this.sn; }
            set { this.sn = value; }
        }

        public string State
        {
            get { return this.state; }
            set { this.state = value; }
        }

        string id;
        string meterType;
        string sn;
        string state;
        int index;
    }
}
