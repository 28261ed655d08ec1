/*
 * Builds a configuration item with one group of two DLMS-flagged parameters, a protocol choice and
 * a timeout, both read and written through CTimeOutDlmsParametr. InitGeneral registers the two
 * editors first and passes their IDs to CreateGroup.
 */
using ZALTETRA;
using ZALTETRA.Config;

namespace v2
{
    unsafe partial class CTimeOutDlmsParametr
    {
    }
    class CTimeOutItem : ConfigItem
    {
        public unsafe CTimeOutItem(int idItem, int captionID)
        {
            try
            {
                Init(idItem, 8180, true);

                InitGeneral();

            }
            catch
            {
                // The object is disposed before rethrowing, so a failed InitGeneral leaves nothing
                // held by the unreturned item.
                Dispose(true); throw;
            }
        }


        unsafe ConfigGroup CreateGroup(int eProtID, int eTimeOutID)
        {
            ConfigParametr p1, p2;

            ConfigGroup group = new ConfigGroup(8180); //8180 Timeout 
            group.AddValue(6002);


            //8181 4007 Протокол
            p1 = new ConfigParametr(8181, 2, -1);
            // Only read and write handlers are attached here, with no request or parse handlers of
            // the kind the other items wire up.
            p1.IsDLMS = true;
            p1.OnRead += CTimeOutDlmsParametr.ReadProtValue;
            p1.OnWrite += CTimeOutDlmsParametr.WriteProtValue;
            p1.AddEditor(eProtID);
            group.AddParametr(p1);

            //8182 8183 Timeout 
            p2 = new ConfigParametr(8182, 2, -1);
            p2.IsDLMS = true;

            p2.OnRead += CTimeOutDlmsParametr.ReadTimeOutValue;
            p2.OnWrite += CTimeOutDlmsParametr.WriteTimeOutValue;
            p2.AddEditor(eTimeOutID);
            group.AddParametr(p2);
            
            return group;
        }

        void InitGeneral()
        {
            DictionaryEditor eProtocols = new DictionaryEditor();
            // There are two entries: captions 8183 and 8184 carrying values 0 and 1.
            for (int i = 0; i < 2; i++)
                eProtocols.AddItem(8183 + i, i); // {8183;PROT61;PROT661 }


            int eProt_ID = AddEditor(eProtocols);

            IntegerEditor eTimeOut = new IntegerEditor(5,100);

            int eTimeOut_ID = AddEditor(eTimeOut);

            AddGroup(CreateGroup(eProt_ID, eTimeOut_ID));
        }
    }
}
