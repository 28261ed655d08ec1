/*
 * Builds a configuration item with one group (caption 960) and three two-entry dictionary editors.
 * Each editor binds values 0 and 1 to a pair of captions. Parameters get the CCDUserParametr read,
 * write, request and parse handlers and are linked to their dictionary by editor ID.
 */
using ZALTETRA;
using ZALTETRA.Config;

namespace v1
{
    internal class CUCHETItem : ConfigItem
    {
        public CUCHETItem(int idItem)
        {
            try
            {
                Init(idItem, 950, true);
                InitGeneral();
            }
            catch
            {
                // The object is disposed before rethrowing, so a failed construction leaves
                // nothing held by a half-built item.
                Dispose(true); throw;
            }
        }

        unsafe void InitGeneral()
        {
            DictionaryEditor daySmalEditor = new DictionaryEditor();
            // Captions 952 and 953 take values 0 and 1; the two editors below repeat this at
            // 955-956 and 958-959.
            for (int i = 0; i < 2; i++)
                daySmalEditor.AddItem(952 + i, i); //[952;Sun;MORN!;EVEN!;

            int daySmall_editorID = AddEditor(daySmalEditor);


            DictionaryEditor dayVixEditor = new DictionaryEditor();
            for (int i = 0; i < 2; i++)
                dayVixEditor.AddItem(955 + i, i); //[955;Вых.;MORN!;EVEN!"

            int dayVix_EditorID = AddEditor(dayVixEditor);

            DictionaryEditor dayRealEditor = new DictionaryEditor();
            for (int i = 0; i < 2; i++)
                dayRealEditor.AddItem(958 + i, i); ///[958; Факт;MORN!;EVEN! 

            int dayReal_EditorID = AddEditor(dayRealEditor);

            ConfigGroup group = new ConfigGroup(960);
            group.AddValue(6002);

            // Each parameter's caption sits one below its editor's first caption: 951 with 952,
            // 954 with 955 and 957 with 958.
            ConfigParametr pSmall = new ConfigParametr(951, 2, 0);
            pSmall.OnRead += CCDUserParametr.ReadValue;
            pSmall.OnWrite += CCDUserParametr.WriteValue;
            pSmall.OnGetToRead += CCDUserParametr.GetToReadParam;
            pSmall.OnSetReadData += CCDUserParametr.SetReadValue;
            pSmall.AddEditor(daySmall_editorID);//[952

            ConfigParametr pVix = new ConfigParametr(954, 2, 0);
            pVix.OnRead += CCDUserParametr.ReadValue;
            pVix.OnWrite += CCDUserParametr.WriteValue;
            pVix.OnGetToRead += CCDUserParametr.GetToReadParam;
            pVix.OnSetReadData += CCDUserParametr.SetReadValue;
            pVix.AddEditor(dayVix_EditorID); //955

            ConfigParametr pReal = new ConfigParametr(957, 2, 0);
            pReal.OnRead += CCDUserParametr.ReadValue;
            pReal.OnWrite += CCDUserParametr.WriteValue;
            pReal.OnGetToRead += CCDUserParametr.GetToReadParam;
            pReal.OnSetReadData += CCDUserParametr.SetReadValue;
            pReal.AddEditor(dayReal_EditorID); //958


            group.AddParametr(pSmall); //951

            AddGroup(group);
        }

    }
}
