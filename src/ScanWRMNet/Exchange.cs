/*
 * Runs a request-and-answer exchange that reads a meter's serial number and type, leaving frame
 * building, completeness checks and answer parsing to subclasses through GetSendData, IsAllResive
 * and ParseAnswer. ReadSN stores the link and address and clears the receive buffer. It then calls
 * Execute repeatedly until IsEndExch is set or Stop(true) raises IsStop. The buffer, counters,
 * flags and timing settings are static, so every instance shares one set of them.
 */
using System;
using System.Collections.Generic;
using ZALTETRABridge;
using ZALTETRA_Protocols;

namespace ScanWRMNet
{
    abstract partial class Exchange
    {

        public static int Time = 10000;
        public static int Request = 1;

        public static bool IsEndExch = true;
        public static int CntReq = 0;

        public Exchange()
        {
        }

        protected static List<byte> receiveBytes = new List<byte>();

        protected static bool IsStop = false;
        public static void Stop(bool value)
        {
            IsStop = value;
        }

        protected static int WaitAfterResive = 11000; 

        protected string address;
        protected string SN;
        protected string MeterType;

        protected ZALTETRABridge.Communication comm;

        public string ReadSN(Communication comm,
            string address, 
            ref string cetype)
        {
            SN = "";
            receiveBytes.Clear();
            this.address = address;
            this.comm = comm;
            // CntReq is reset here, and subclasses read it as the index of the current request, 0
            // for the first.
            CntReq = 0;
            while (!IsStop)
            {
                Execute();
                ++CntReq;
                if (IsEndExch)
                {
                    cetype = this.MeterType;
                    return SN;
                }
            }
            // Reached only after Stop(true) breaks the loop, so no serial number is returned in
            // that case.
            throw new Exception("");
        }

        protected virtual bool IsAllResive()
        {
            return true;
        }
        

        protected virtual byte[] GetSendData()
        {
            return new byte[0];
        }

        public static void SetSettings(int time, int req)
        {
            Time = time;
            // One value sets both the general time and the wait after receiving.
            WaitAfterResive = time;
            Request = req;
        }

        protected void Init(Communication comm, string address)
        {
            this.address = address;
            this.comm = comm;
        }
        
        protected string GetMeterType()
        {
            return MeterType;
        }

        protected string GetSN() { return SN; }
    }
}
