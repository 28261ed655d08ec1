/*
 * Builds a configuration item of four groups. Two groups of eight parameters come from
 * CreateGroupCTE and two of two from CreateGroupCEN, and each builder runs once with groupID 1 and
 * once with 0. In both builders groupID picks the DLMS byte and the sign of keff, and id goes to
 * paramIndex3. Every parameter is wired to the CDoubleDecConfigParametrWithIndex handlers, with
 * CMDENR_Parametr.BeforWriteValue attached before execution.
 */
using ZALTETRA;
using ZALTETRA.Config;

namespace v1
{
    internal class CPayItem : ConfigItem
    {
        public CPayItem(int idItem)
        {
            try
            {
                Init(idItem, 896, true);

                InitBuff();
            }
            catch
            {
                // The object is disposed before rethrowing, so a failure in Init or InitBuff
                // leaves nothing held by the unreturned item.
                Dispose(true); throw;
            }
        }


        public void InitBuff()
        {
            // This editor allows 0 to 1e6 shown with three decimals; the CEN editor below allows
            // up to 1e7 with two decimals.
            DoubleEditor wTP = new DoubleEditor(0, 1e6, "F3");
            int wTP_ID = AddEditor(wTP);

            DoubleEditor wEnergy = new DoubleEditor(0, 1e7, "F2");
            int wEnergy_ID = AddEditor(wEnergy);

            // The AddGroup order fixes group order as 4383, 4385, 4384, 4386. The groupID 1 groups
            // get id -1, and the groupID 0 groups get 0 and 1.
            AddGroup(CreateGroupCTE(1, wTP_ID, -1, 4383));
            AddGroup(CreateGroupCEN(1, wEnergy_ID, -1, 4385));
            AddGroup(CreateGroupCTE(0, wTP_ID, 0, 4384));
            AddGroup(CreateGroupCEN(0, wEnergy_ID, 1, 4386));
        }

        public unsafe ConfigGroup CreateGroupCTE(int groupID, int eCTE_ID, int id, int captionID)
        {
            ConfigParametr p;

            ConfigGroup group = new ConfigGroup(captionID);
            group.AddValue(6002);
            group.isOneBefore = true;
            group.isStopByGroup = true;

            byte dlmsValue;

            // A groupID of 0 gives dlmsValue 2 and keff -1, and any other groupID gives dlmsValue
            // 0 and keff 1.
            if (groupID == 0) dlmsValue = 2;
            else dlmsValue = 0;

            int val;

            int keff;

            keff = -1;
            if (groupID != 0) keff = -keff;


            val = 1201;

            for (int i = 0; i < 8; i++)
            {
                // Captions 1201 to 1208 give the index val - 1200, that is 1 to 8. Each parameter
                // gets 1000 as its seventh argument, where CEN passes 100.
                p = new ConfigParametr(val, dlmsValue, -1, "CTE", val - 1200, keff, 1000, false);
                p.paramIndex3 = id;


                p.OnRead += CDoubleDecConfigParametrWithIndex.ReadValue;
                p.OnWrite += CDoubleDecConfigParametrWithIndex.WriteValue;
                p.OnGetToRead += CDoubleDecConfigParametrWithIndex.GetToReadParam;
                p.OnSetReadData += CDoubleDecConfigParametrWithIndex.SetReadValueGR;
                p.OnBeforeExecute += CMDENR_Parametr.BeforWriteValue;
                p.AddEditor(eCTE_ID);
                group.AddParametr(p);
                val++;
            }

            return group;
        }

        public unsafe ConfigGroup CreateGroupCEN(int groupID, int eCTE_ID, int id, int captionID)
        {
            ConfigParametr p;

            ConfigGroup group = new ConfigGroup(captionID);
            group.isOneBefore = true;
            group.isStopByGroup = true;
            group.AddValue(6002);


            byte dlmsValue;

            if (groupID == 0) dlmsValue = 2;
            else dlmsValue = 0;

            int val;
            int keff;

            keff = -1;
            if (groupID != 0) keff = -keff;

            val = 4317;

            for (int i = 0; i < 2; i++)
            {
                // Captions 4317 and 4318 map to indices 1 and 2 through val - 4316.
                p = new ConfigParametr(val, dlmsValue, -1, "CEN", val - 4316, keff, 100, false);
                p.paramIndex3 = id;

                p.OnRead += CDoubleDecConfigParametrWithIndex.ReadValue;
                p.OnWrite += CDoubleDecConfigParametrWithIndex.WriteValue;
                p.OnBeforeExecute += CMDENR_Parametr.BeforWriteValue;
                p.OnGetToRead += CDoubleDecConfigParametrWithIndex.GetToReadParam;
                p.OnSetReadData += CDoubleDecConfigParametrWithIndex.SetReadValueGR;

                p.AddEditor(eCTE_ID);
                group.AddParametr(p);
                val++;
            }

            return group;
        }
    }
}
