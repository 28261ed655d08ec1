/*
 * Builds a configuration item of two groups with the same seven-parameter layout; they differ only
 * in the values that CreategroupMDENR derives from its group_activPassiv argument. Three
 * dictionary editors are registered first, and their IDs are handed to CreategroupMDENR. That
 * method wires every parameter to the CMDENR_Parametr handlers.
 */
using ZALTETRA;
using ZALTETRA.Config;

namespace v1
{
    internal class CControlGenItem : ConfigItem
    {
        public unsafe CControlGenItem(int idItem)
        {
            try
            {
                Init(idItem, 4308, true);

                DictionaryEditor eCheck = new DictionaryEditor();
                eCheck.AddItem(4262, 0); //[4262; "0; 

                eCheck.AddItem(4261, 1); //[4261; "1;   

                // AddEditor returns the ID that parameters later reference, so every editor is
                // registered before the groups that use it.
                int eCheck_ID = AddEditor(eCheck);

                DictionaryEditor eModeEnergy = new DictionaryEditor();
                eModeEnergy.AddItem(4560, 0); //'+A
                eModeEnergy.AddItem(4561, 1); //'-A
                int eModeEnergy_ID = AddEditor(eModeEnergy);

                DictionaryEditor eHeapEnergy = new DictionaryEditor();
                // There are eleven entries: captions 3052 to 3062 carrying values 0 to 10.
                for (int i = 0; i < 11; i++)
                    eHeapEnergy.AddItem(3052 + i, i); //'+RRM..
                int eHeapEnergy_ID = AddEditor(eHeapEnergy);

                AddGroup(CreategroupMDENR(4365, 1, eCheck_ID, eModeEnergy_ID, eHeapEnergy_ID));
                AddGroup(CreategroupMDENR(4366, 0, eCheck_ID, eModeEnergy_ID, eHeapEnergy_ID));
            }
            catch
            {
                // The object is disposed before rethrowing, because the caller never receives a
                // partly built item to dispose of.
                Dispose(true); throw;
            }
        }

        unsafe ConfigGroup CreategroupMDENR(int groupCaptionID, int group_activPassiv,
            int eCheck_ID, int eModeEnergy_ID, int eHeapEnergy_ID)
        {
            ConfigParametr p;

            ConfigGroup group = new ConfigGroup(groupCaptionID);
            group.AddValue(6002);
            group.isOneBefore = true;

            int val;
            byte valDLMS;
            // A group_activPassiv of 0 gives valDLMS 2 and val 0, and any other value gives
            // valDLMS 0 and val 1. So group 4365 (passed 1) gets 0 and 1, and group 4366 (passed
            // 0) gets 2 and 0.
            if (group_activPassiv == 0) { valDLMS = 2; val = 0; }
            else { valDLMS = 0; val = 1; }
            for (int i = 0; i < 7; i++)
            {
                // Captions run from 4530 to 4536, one per loop index.
                p = new ConfigParametr(4530 + i, valDLMS, 0, "", val, 0, 0, true);
                p.OnBeforeExecute += CMDENR_Parametr.BeforWriteValue;
                p.OnRead += CMDENR_Parametr.ReadValue;
                p.OnWrite += CMDENR_Parametr.WriteValue;
                p.OnGetToRead += CMDENR_Parametr.GetToReadParam;
                p.OnSetReadData += CMDENR_Parametr.SetReadValueInOneItem;
                // Indices 0 to 4 use the two-entry eCheck dictionary, 5 uses eModeEnergy and 6
                // uses the eleven-entry eHeapEnergy.
                switch (i)
                {
                    case 5:
                        p.AddEditor(eModeEnergy_ID);
                        break;
                    case 6:
                        {
                            p.AddEditor(eHeapEnergy_ID);
                            break;
                        }
                    default:
                        {
                            p.AddEditor(eCheck_ID);
                            break;
                        }
                }
                group.AddParametr(p);
            }
            return group;
        }

        private void InitBuff()
        {
        }
    }
}
