/*
 * Builds the 308 meter model into one ZALTETRA_Meter, section by section, in the same shape as
 * Ce208Dlmsv1 but with two additions, one swap and one omission. The state list ends with a vector
 * item, and the two threshold subnodes also receive a CTransfItem pair. The data section takes its
 * quality item from ReadDataQual.CreateItem rather than CreateItem208, and the journal list stops
 * without the SUMWIN entry that the 208 builder adds. Integers returned by AddTreeItem are handed
 * to AddItem as parents, so a node must be created before the items placed under it.
 */
using ZALTETRA;
using ZALTETRA.Config;
using ZALTETRA.Data;
using v0;

namespace v1
{
    class Ce308DlmsV1 : IMeter
    {
        /// <summary>
        /// These are set only by CreateDataSection, which replaces all six with new instances on
        /// each call.
        /// </summary>
        ReadDataQual readDataQual;
        ReadDataCurrent readCurrData;
        ReadDataPaver readPaverData;
        ReadDataArhiv readDataArhiv;
        ReadDataMax readDataMax;
        ReadDataPrf readDataPrf;

        /// <summary>
        /// Starts as an empty meter, so the section methods can run before any caller assigns one.
        /// Each method reaches it through the virtual Meter property, so a subclass overriding
        /// Meter changes where every section is written.
        /// </summary>
        private ZALTETRA_Meter _meter = new ZALTETRA_Meter();
        public virtual ZALTETRA_Meter Meter
        {
            get { return _meter; }
            set { _meter = value; }
        }

        public virtual void CreateInfoSection()
        {
            // These are the same seven identity entries as in the 208 builder. SCSD_ passes one
            // string fewer than its neighbours, so a different InfoItemSimple constructor applies.
            Meter.Info.AddInfoItem(new InfoSnumb(2501, "SNUMB()", "0,0,96,1,0,255", "", false));
            Meter.Info.AddInfoItem(new InfoItemSimple(2500, "FWDAT()", "1.0.0.2.0.255", ""));
            Meter.Info.AddInfoItem(new InfoItemSimple(4000, "ID_FW()", "0.0.96.1.2.255", ""));
            Meter.Info.AddInfoItem(new InfoItemSimple(4001, "SCSD_()", ""));
            Meter.Info.AddInfoItem(new InfoSnumb(2502, "SNUMB()", "0, 0, 96, 1, 0, 255", true));
            Meter.Info.AddInfoItem(new InfoMODEL(7949, "MODEL()", "0.0.96.1.3.255"));
            Meter.Info.AddInfoItem(new Info_SUBSC(5374, "SUBSC()"));
        }

        public virtual void CreateStateSection()
        {
            Meter.AddItem(StateItemDlmsV1State.GetItem(0), -1);
            Meter.AddItem(StateItemDlmsV1Rele.GetItem(75), -1);
            Meter.AddItem(StateItemDlmsV1Tarif.GetItem(60), -1);
            Meter.AddItem(StateItemDlmsV1Pur.GetItem(53), -1);
            // Only the event, counter and energy items use ss as their parent. Moving this line
            // below them would leave ss unassigned at those calls, which the compiler rejects.
            int ss = Meter.AddTreeItem(900, true, -1, SectionType.STATE);
            Meter.AddItem(StateItemDlmsV1Event.GetItem(57), ss);
            Meter.AddItem(StateItemDlmsV1Cnt.GetItem(55), ss);
            Meter.AddItem(StateItemDlmsV1Ene.GetItem(1), ss);
            Meter.AddItem(StateItemDlmsV1Elpl.GetItem(2), -1);
            Meter.AddItem(StateItemDlmsV1Pke.GetItem(50), -1);
            Meter.AddItem(StateItemDlmsV1Symon.GetItem(56), -1);
            Meter.AddItem(StateItemDlmsV1Date.GetItem(59), -1);
            Meter.AddItem(StateItemDlmsV1ImpPered.GetItem(58), -1);
            // Only this builder adds the vector item, placed at the top level after all the
            // others.
            Meter.AddItem(StateItemDlmsV1Vect.GetItem(10001), -1);
        }

        public virtual void CreateConfigSection()
        {
            // CDTItem and CUCHETItem sit outside every group because they take parent -1.
            Meter.AddItem(new CDTItem(0, 3620), -1);
            Meter.AddItem(new CUCHETItem(75), -1);
            //Группа 1
            int ctCfg = Meter.AddTreeItem(885, true, -1, SectionType.CONFIG);
            Meter.AddItem(new CTarifItem(2, 0), ctCfg);
            Meter.AddItem(new CTarifItem(3, 1), ctCfg);
            int ct = Meter.AddTreeItem(4300, true, -1, SectionType.CONFIG);
            // th1 and th2 are both children of ct, so ct is created first. Every setting below is
            // added twice, once per subnode: the teens id with 1 goes to th1, and the twenties id
            // with 0 goes to th2.
            int th1 = Meter.AddTreeItem(887, true, ct, SectionType.CONFIG);
            int th2 = Meter.AddTreeItem(888, true, ct, SectionType.CONFIG);
            Meter.AddItem(new CActiveItem(11, 1), th1);
            Meter.AddItem(new CActiveItem(21, 0), th2);
            Meter.AddItem(new CDopTarifItem(4320, 12, 1), th1);
            Meter.AddItem(new CDopTarifItem(4320, 22, 0), th2);
            // This pair is the one configuration difference from the 208 builder, and it follows
            // the same 16/1 and 26/0 pattern as its neighbours.
            Meter.AddItem(new CTransfItem(16, 1), th1);
            Meter.AddItem(new CTransfItem(26, 0), th2);
            Meter.AddItem(new CControlItem(13, 1), th1);
            Meter.AddItem(new CControlItem(23, 0), th2);
            Meter.AddItem(new CPKEItem(17, 1), th1);
            Meter.AddItem(new CPKEItem(27, 0), th2);
            Meter.AddItem(new CCENItem(18, 1), th1);
            Meter.AddItem(new CCENItem(28, 0), th2);
            Meter.AddItem(new CPrfItem(14, 1), th1);
            Meter.AddItem(new CPrfItem(24, 0), th2);
            Meter.AddItem(new CEventItem(5500, 15, 1), th1);
            Meter.AddItem(new CEventItem(5500, 25, 0), th2);

            //Управление ключами
            int control = Meter.AddTreeItem(3100, true, -1, SectionType.CONFIG);
            // The indices 0–3 match the trailing numbers 3101–3104, but the leading numbers are
            // 42, 44, 43, 45, so they cannot be derived from the index.
            Meter.AddItem(new CReleItemByIndex(42, 0, 3101), control);
            Meter.AddItem(new CReleItemByIndex(44, 1, 3102), control);
            Meter.AddItem(new CReleItemByIndex(43, 2, 3103), control);
            Meter.AddItem(new CReleItemByIndex(45, 3, 3104), control);

            //Зона конфигурации
            int ctrl = Meter.AddTreeItem(5182, true, -1, SectionType.CONFIG);
            Meter.AddItem(new CControlGenItem(71), ctrl);
            int hlim1 = Meter.AddTreeItem(5181, true, ctrl, SectionType.CONFIG);
            Meter.AddItem(new CLimZoneItem_(52, 1), hlim1);
            Meter.AddItem(new CLimZoneItem_(53, 0), hlim1);
            Meter.AddItem(new CMigLimItem(56), ctrl);

            int cnf = Meter.AddTreeItem(894, true, ctrl, SectionType.CONFIG);
            Meter.AddItem(new CEnLimItem(59), cnf);
            Meter.AddItem(new CPayItem(73), cnf);
            Meter.AddItem(new CMinLimItem(58), cnf);
            Meter.AddItem(new CVoltaCtrlItem(74), ctrl);

            //Управление связью
            int gCommCtrl = Meter.AddTreeItem(4100, true, -1, SectionType.CONFIG);
            Meter.AddItem(new CProtItem(50), gCommCtrl);
            // Each port item pairs an index 1, 2 or 3 with id 86, 87 or 88 and a trailing number
            // 4122, 4123 or 4128. The last of these does not follow on from the other two.
            Meter.AddItem(new CPortItem(86, 1, 4122), gCommCtrl);
            Meter.AddItem(new CPortItem(87, 2, 4123), gCommCtrl);
            Meter.AddItem(new CPortItem(88, 3, 4128), gCommCtrl);

            int indLimit = Meter.AddTreeItem(5471, true, -1, SectionType.CONFIG);
            Meter.AddItem(new CWINItem(62), indLimit);
            Meter.AddItem(new CJKIItem(61), indLimit);

            Meter.AddItem(new CBeepItem(65), -1);
            Meter.AddItem(new CHCLItem(66), -1);
            Meter.AddItem(new TechnolItem(68), -1);
        }

        public virtual void CreateCommandSection()
        {
            CommandsDlmsV1.CreateCommandSection(Meter);
        }

        public virtual void CreateDataSection()
        {
            readDataQual = new ReadDataQual();
            readCurrData = new ReadDataCurrent();
            readPaverData = new ReadDataPaver();
            readDataArhiv = new ReadDataArhiv();
            readDataMax = new ReadDataMax();
            readDataPrf = new ReadDataPrf();

            // The return values of these DATA nodes are ignored. The later items use the fixed
            // parents 0, 1 and 2, which therefore depend on the node numbering that AddTreeItem
            // produces.
            Meter.AddTreeItem(1310, true, -1, SectionType.DATA);
            Meter.AddTreeItem(1311, true, -1, SectionType.DATA);
            Meter.AddTreeItem(1312, true, -1, SectionType.DATA);

            // CreateItem gives the fuller quality item, with twenty-nine channels against fifteen
            // in CreateItem208.
            Meter.AddItem(readDataQual.CreateItem(20), 2);
            Meter.AddItem(readPaverData.CreateItem(21), 2);

            // Parent 0 receives the current item, then six archive items, and after the profile
            // items the maximum item. The archive items' last two numbers run through (4, 3), (4,
            // 4), (4, 5), (5, 3), (5, 4) and (5, 5).
            Meter.AddItem(readCurrData.CreateItem(5, 1307), 0);
            Meter.AddItem(readDataArhiv.CreateItem(10, 1301, 4, 3), 0);
            Meter.AddItem(readDataArhiv.CreateItem(12, 1300, 4, 4), 0);
            Meter.AddItem(readDataArhiv.CreateItem(14, 1304, 4, 5), 0);
            Meter.AddItem(readDataArhiv.CreateItem(11, 1303, 5, 3), 0);
            Meter.AddItem(readDataArhiv.CreateItem(13, 1302, 5, 4), 0);
            Meter.AddItem(readDataArhiv.CreateItem(15, 1305, 5, 5), 0);

            Meter.AddItem(readDataPrf.CreateItem(25, 7910), 1);
            Meter.AddItem(readDataPrf.CreateItemProfil25(26, 7920), 1);
            Meter.AddItem(readDataMax.CreateItem(16, 1306), 0);
        }

        public virtual void CreateFuncSection()
        {
        }

        public virtual void CreateTimeSection()
        {
            // Replaces the meter's time handler with a new TimeDLMSv1 whenever this is called.
            Meter.Time = new TimeDLMSv1();
        }

        public virtual void CreateJournalSection()
        {
            // The four grouping nodes are made first so their indices exist before any journal is
            // attached. The journals after the tariff pair use parent -1.
            int jControl = Meter.AddTreeItem(4908, true, -1, SectionType.JOURNAL);
            int jDateTime = Meter.AddTreeItem(4902, true, -1, SectionType.JOURNAL);
            int jRele = Meter.AddTreeItem(4905, true, -1, SectionType.JOURNAL);
            int jTariff = Meter.AddTreeItem(5700, true, -1, SectionType.JOURNAL);

            Meter.AddItem(JJournalsDlmsV1.CreateJournalKONTROL_W(10), jControl);
            Meter.AddItem(JJournalsDlmsV1.CreateJournalKONTROL_WB(11), jControl);
            Meter.AddItem(JJournalsDlmsV1.CreateJournalKONTROL_STAT(12), jControl);
            Meter.AddItem(JJournalsDlmsV1.CreateJournalSwGrpCfg(40), jControl);

            Meter.AddItem(JJournalsDlmsV1.CreateJournalWriteTime(20), jDateTime);
            Meter.AddItem(JJournalsDlmsV1.CreateJournalTimeSync(21), jDateTime);

            Meter.AddItem(JJournalsDlmsV1.CreateJournalWriteRele(23), jRele);
            Meter.AddItem(JJournalsDlmsV1.CreateJournalReleState(24), jRele);

            Meter.AddItem(JJournalsDlmsV1.CreateJournalTimeQualWRBuf(26), jTariff);
            Meter.AddItem(JJournalsDlmsV1.CreateJournalTimeQualState(27), jTariff);

            Meter.AddItem(JJournalsDlmsV1.CreateJournalWrite(31), -1);
            Meter.AddItem(JJournalsDlmsV1.CreateJournalBuffWrite(32), -1);
            Meter.AddItem(JJournalsDlmsV1.CreateJournalSwGrpTar(39), -1);
            Meter.AddItem(JJournalsDlmsV1.CreateJournalClearRetro(36), -1);
            Meter.AddItem(JJournalsDlmsV1.CreateJournalSelfTest(35), -1);
            Meter.AddItem(JJournalsDlmsV1.CreateJournalStatBattery(37), -1);
            Meter.AddItem(JJournalsDlmsV1.CreateJournalExistMagnet(38), -1);
            Meter.AddItem(JJournalsDlmsV1.CreateJournalElPl(30), -1);
            Meter.AddItem(JJournalsDlmsV1.CreateJournalPSW(41), -1);
        }
    }
}
