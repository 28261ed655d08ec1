/*
 * Builds DataItem descriptors for power-quality readings and can send queued parameter names as
 * one group read. Each Create method makes a DataItem under a fixed title number, gives it the
 * same initialisation and one tariff, and adds a list of DataMC channels. It then keeps the item
 * in a field of this partial class and hooks three events to handlers of this instance, all
 * sharing GetDataLastIndex. DoReadData joins the entries of readParams into one command and passes
 * it to dll.ReadGroup only when group reading applies.
 */
using System.Collections.Generic;
using ZALTETRA;
using ZALTETRA.Config;
using ZALTETRA.Data;
using ce308.ExtMeter;
using v0;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using static ce308.Prot;

namespace v1
{
    unsafe partial class ReadDataQual
    {
        /// <summary>
        /// The list starts empty in the constructor, and DoReadData reads it in list order.
        /// </summary>
        List<string> readParams;

        public ReadDataQual()
        {
            readParams = new List<string>(); 
        }

        /// <summary>
        /// Builds fifteen channels, all with 3 as the second argument. The first six carry 10 in
        /// the fourth slot and the rest carry 0. Every third argument also appears in CreateItem,
        /// which keeps, for example, 11 and 12 that this list uses.
        /// </summary>
        public DataItem CreateItem208(int id)
        {
            DataItem di = new DataItem(id, 8708, true);
            di.InitDataItem(true, false, 0, 6, 1);
            di.AddTarif(6002);

            di.AddMC(new DataMC(2413, 3, 11, 10, false));
            di.AddMC(new DataMC(2414, 3, 12, 10, false));
            di.AddMC(new DataMC(2415, 3, 15, 10, false));
            di.AddMC(new DataMC(2416, 3, 16, 10, false));
            di.AddMC(new DataMC(2427, 3, 7, 10, false));
            di.AddMC(new DataMC(2428, 3, 8, 10, false));
            di.AddMC(new DataMC(2429, 3, 27, 0, false));
            di.AddMC(new DataMC(2430, 3, 28, 0, false));
            di.AddMC(new DataMC(2431, 3, 34, 0, false));
            di.AddMC(new DataMC(2432, 3, 35, 0, false));
            di.AddMC(new DataMC(2433, 3, 23, 0, false));
            di.AddMC(new DataMC(2437, 3, 24, 0, false));
            di.AddMC(new DataMC(2438, 3, 37, 0, false));
            di.AddMC(new DataMC(2439, 3, 38, 0, false));
            di.AddMC(new DataMC(2440, 3, 40, 0, false));
            // The field is set before the handlers are hooked. A second call replaces the field,
            // while the earlier item stays wired to this instance.
            item208 = di;
            di.OnGetData += new GetDataItemEventHandler(this.GetQualData_208);
            di.OnGetData40 += new GetDataItem40EventHandler(this.GetQualData40_208);
            di.OnGetDataLastIndex += new GetDataLastIndexEventHandler(this.GetDataLastIndex);
            return di;
        }

        /// <summary>
        /// Builds twenty-nine channels, and the first twelve carry 10 in the fourth slot. 2440 is
        /// the only first number this list shares with CreateItem208.
        /// </summary>
        public DataItem CreateItem(int id)
        {
            DataItem di = new DataItem(id, 1400, true);
            di.InitDataItem(true, false, 0, 6, 1);
            di.AddTarif(6002);

            di.AddMC(new DataMC(2401, 3, 11, 10, false));
            di.AddMC(new DataMC(2402, 3, 12, 10, false));
            di.AddMC(new DataMC(2403, 3, 13, 10, false));
            di.AddMC(new DataMC(2404, 3, 10, 10, false));
            di.AddMC(new DataMC(2405, 3, 15, 10, false));
            di.AddMC(new DataMC(2406, 3, 16, 10, false));
            di.AddMC(new DataMC(2407, 3, 17, 10, false));
            di.AddMC(new DataMC(2408, 3, 14, 10, false));
            di.AddMC(new DataMC(2409, 3, 7, 10, false));
            di.AddMC(new DataMC(2410, 3, 8, 10, false));
            di.AddMC(new DataMC(2411, 3, 9, 10, false));
            di.AddMC(new DataMC(2412, 3, 6, 10, false));
            di.AddMC(new DataMC(2417, 3, 27, 0, false));
            di.AddMC(new DataMC(2418, 3, 28, 0, false));
            di.AddMC(new DataMC(2419, 3, 29, 0, false));
            di.AddMC(new DataMC(2420, 3, 34, 0, false));
            di.AddMC(new DataMC(2421, 3, 35, 0, false));
            di.AddMC(new DataMC(2422, 3, 36, 0, false));
            di.AddMC(new DataMC(2423, 3, 23, 0, false));
            di.AddMC(new DataMC(2424, 3, 24, 0, false));
            di.AddMC(new DataMC(2425, 3, 25, 0, false));
            di.AddMC(new DataMC(2426, 3, 22, 0, false));
            di.AddMC(new DataMC(2434, 3, 37, 0, false));
            di.AddMC(new DataMC(2435, 3, 38, 0, false));
            di.AddMC(new DataMC(2436, 3, 39, 0, false));
            di.AddMC(new DataMC(2440, 3, 40, 0, false));
            di.AddMC(new DataMC(2442, 3, 238, 0, false));
            di.AddMC(new DataMC(2443, 3, 239, 0, false));
            di.AddMC(new DataMC(2444, 3, 240, 0, false));
            item308 = di;
            di.OnGetData += new GetDataItemEventHandler(this.GetQualData);
            di.OnGetData40 += new GetDataItem40EventHandler(this.GetQualData40);
            di.OnGetDataLastIndex += new GetDataLastIndexEventHandler(this.GetDataLastIndex);
            return di;
        }

        /// <summary>
        /// Returns 1 on every call, so each item hooked to this method reports the same last index.
        /// </summary>
        public uint GetDataLastIndex()
        {
            return 1;
        }

        /// <summary>
        /// Builds eight channels, all with 0 in the fourth slot. The third arguments run 30–32 and
        /// then take values from 241 to 245 out of sequence.
        /// </summary>
        public DataItem CreateItemAsymmetryVola(int id)
        {
            DataItem di = new DataItem(id, 8664, true);
            di.InitDataItem(true, false, 0, 6, 1);
            di.AddTarif(6002);
            di.AddMC(new DataMC(8650, 3, 30, 0, false));
            di.AddMC(new DataMC(8651, 3, 31, 0, false));
            di.AddMC(new DataMC(8652, 3, 32, 0, false));
            di.AddMC(new DataMC(8653, 3, 243, 0, false));
            di.AddMC(new DataMC(8654, 3, 242, 0, false));
            di.AddMC(new DataMC(8655, 3, 241, 0, false));
            di.AddMC(new DataMC(8656, 3, 245, 0, false));
            di.AddMC(new DataMC(8657, 3, 244, 0, false));
            itemAsymmetry = di;
            di.OnGetData += new GetDataItemEventHandler(this.GetQualDataAsymmetry);
            di.OnGetData40 += new GetDataItem40EventHandler(this.GetQualData40Asymmetry);
            di.OnGetDataLastIndex += new GetDataLastIndexEventHandler(this.GetDataLastIndex);
            return di;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool DoReadData(SESSION Session)
        {
            // Group reading is skipped, and false is returned, when the protocol is ptGsm or
            // IsGroupRead is off.
            if ((dll.ProtocolType != ce308.ProtocolTypes.ptGsm) && dll.IsGroupRead)
            {
                string cmd = "";
                for (int i = 0; i < readParams.Count; i++)
                {
                    // The length check comes before appending, so the command can pass 120
                    // characters. For example, with 115 characters already joined and a
                    // 20-character entry next, cmd becomes 135 and every later entry is skipped.
                    if (cmd.Length < 120)
                    {
                        cmd += readParams[i];
                    }
                }

                // An empty readParams gives an empty command, so the method returns false without
                // calling ReadGroup.
                if (cmd.Length == 0)
                    return false;

                dll.ReadGroup(Session, cmd);
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
