/*
 * Builds a technological configuration item by registering check, dictionary and floating-point
 * editors. It then adds a one-parameter group read through CDoubleParametr and a six-parameter
 * coefficient group read through TechCoefParametr. Parameters name editors only by the IDs
 * AddEditor returns, so each editor is registered before any parameter that uses it.
 * CreateACSESSGroup builds an access group from four editor IDs supplied by its caller, mixing
 * string, hex and password handlers.
 */
using System;
using ZALTETRA;
using ZALTETRA.Config;

namespace v1
{
    internal class TechnolItem : ConfigItem
    {
        public TechnolItem(int idItem)
        {
            try
            {
                Init(idItem, 7600, true);

                InitGeneral();
            }
            catch
            {
                // The object is disposed before rethrowing, because the caller never receives the
                // partly built item.
                Dispose(true); throw;
            }
        }


        unsafe void InitGeneral()
        {
            // The six names are matched by position to captions 7620 to 7625 in the coefficient
            // loop, so their order must stay aligned with those captions.
            String[] name =
            {
                 "LGAIN",
                 "UGAIN", 
                 "IGAIN",
                 "LPHI_",
                 "LOFFS",    
                 "ROFFS" 
            };

            CheckEditor yesNo = new CheckEditor();
            AddEditor(yesNo);

            DictionaryEditor modemCtrl = new DictionaryEditor();
            // There are eight entries: captions 7950 to 7957 carrying values 0 to 7.
            for (int i = 0; i < 8; i++)
                modemCtrl.AddItem(7950 + i, i);

            int modemCtrl_EditorID = AddEditor(modemCtrl);

            // Every access caption is given the same value 1, unlike the other dictionaries, which number
            // their values 0..n.
            ByteDictionaryEditor accsCtrl = new ByteDictionaryEditor();
            for (int i = 0; i < 4; i++)
                accsCtrl.AddItem(7961 + i, 1); // {7961;OPEN;1};

            int accsCtrl_EditorID = AddEditor(accsCtrl);


            DictionaryEditor debugEditor = new DictionaryEditor();
            // Captions 7959 and 7960 carry values 0 and 1; the parity editor below uses 7965 and
            // 7966 the same way.
            for (int i = 0; i < 2; i++)
                debugEditor.AddItem(7959 + i, i);

            int debug_EditorID = AddEditor(debugEditor);

            DictionaryEditor parity_Editor = new DictionaryEditor();
            for (int i = 0; i < 2; i++)
                parity_Editor.AddItem(7965 + i, i); //* { * PAIR"  * ODD!"* } 

            int parity_EditorID = AddEditor(parity_Editor);

            // This editor allows 0 to 10000 for the single group-7626 parameter; the coefficient
            // editor allows up to 100000, both with three decimals.
            DoubleEditor eTOTCOS = new DoubleEditor(0, 10000, "F3");
            int eTOTCOS_ID = AddEditor(eTOTCOS);

            DoubleEditor eTP_coeff = new DoubleEditor(0, 100000, "F3");
            int eTP_coeff_ID = AddEditor(eTP_coeff);


            ConfigGroup TOTCOSGroup = new ConfigGroup(7626);
            TOTCOSGroup.AddValue(6002);
            // Caption 7626 is shared by the group and this parameter, which is requested under the
            // name QUART.
            ConfigParametr p1 = new ConfigParametr(7626, 0, 1, "QUART", -1);
            p1.OnRead += CDoubleParametr.ReadValue;
            p1.OnWrite += CDoubleParametr.WriteValue;
            p1.OnGetToRead += CDoubleParametr.GetToReadParam;
            p1.OnSetReadData += CDoubleParametr.SetReadValue;

            p1.AddEditor(eTOTCOS_ID);
            TOTCOSGroup.AddParametr(p1);

            AddGroup(TOTCOSGroup);


            ConfigGroup coefficientGroup = new ConfigGroup(7627); //'COEFFICIENT
            // Three values are added to this group, and each coefficient parameter below adds the
            // coefficient editor three times, matching that count.
            coefficientGroup.AddValue(1211);
            coefficientGroup.AddValue(1212);
            coefficientGroup.AddValue(1213);
            //{LGAIN; UGAIN; IGAIN; LPHI_; LOFFS; ROFFS    }}
            for (int i = 0; i < 6; i++)
            {
                // Loop index i gives caption 7620 + i and name[i], so i = 3 yields caption 7623
                // named LPHI_.
                ConfigParametr p = new ConfigParametr(i + 7620, 0, -1, name[i], -1);
                p.OnRead += TechCoefParametr.ReadValue;
                p.OnWrite += TechCoefParametr.WriteValue;
                p.OnGetToRead += TechCoefParametr.GetToReadParam;
                p.OnSetReadData += TechCoefParametr.SetReadValue;

                p.AddEditor(eTP_coeff_ID);
                p.AddEditor(eTP_coeff_ID);
                p.AddEditor(eTP_coeff_ID);
                coefficientGroup.AddParametr(p);
            }
            AddGroup(coefficientGroup);




        }

        unsafe ConfigGroup CreateACSESSGroup(int eIDPAS_ID, int ePSW_ID,int eADLMS_ID, int ePSW_User_ID)
        {
            ConfigParametr p1, p2, p3, p4;

            ConfigGroup accsGroup = new ConfigGroup(4101);  // "Настройки доступа"      * [* 4101; IPAC; * [* 4102; LPAC; * [* * 4103; LPSW1; * [*   4104; LPSW2; * [* * 4105; ADLMS; * ] 
            accsGroup.AddValue(6002);

            //[4102;PAC:;
            p1 = new ConfigParametr(4102, 2, -1, "IDPAS", -1);
            p1.OnWrite += CStringParametr.WriteValue;
            p1.OnRead += CStringParametr.ReadValue;
            p1.OnGetToRead += CStringParametr.GetToReadParam;
            p1.OnSetReadData += CStringParametr.SetReadValue;
            p1.AddEditor(eIDPAS_ID);
            accsGroup.AddParametr(p1);

            // Parameters are added in the order IDPAS, ADLMS, then two PSW0 entries, so captions
            // appear as 4102, 4105, 4103, 4104.
            p3 = new ConfigParametr(4105, 2, -1, "ADLMS", -1);
            p3.OnRead += CHexParametr.ReadValue;
            p3.OnWrite += CHexParametr.WriteValue;
            p3.OnGetToRead += CHexParametr.GetToReadParam;
            p3.OnSetReadData += CHexParametr.SetReadValue;
            p3.AddEditor(eADLMS_ID);
            accsGroup.AddParametr(p3);


            //[4103;PSW0:;
            p2 = new ConfigParametr(4103, 2, -1, "PSW0", 1);
            p2.AddEditor(ePSW_ID);
            p2.OnRead += CStringParametr.ReadValue;
            p2.OnGetToRead += CStringParametr.GetToReadParam;
            p2.OnSetReadData += CStringParametr.SetReadValue;
            p2.OnWrite += CPSWParametr.WriteValue;
            // Both PSW0 parameters share a name and differ only in their last constructor
            // argument, 1 here and 2 below. They read through CStringParametr but write through
            // CPSWParametr, and both are flagged IsDLMS.
            p2.IsDLMS = true;
            accsGroup.AddParametr(p2);

            p4 = new ConfigParametr(4104, 2, -1, "PSW0", 2);
            p4.AddEditor(ePSW_User_ID);
            p4.OnRead += CStringParametr.ReadValue;
            p4.OnGetToRead += CStringParametr.GetToReadParam;
            p4.OnSetReadData += CStringParametr.SetReadValue;
            p4.OnWrite += CPSWParametr.WriteValue;
            p4.IsDLMS = true;
            accsGroup.AddParametr(p4);

            return accsGroup;

        }

    }
}
