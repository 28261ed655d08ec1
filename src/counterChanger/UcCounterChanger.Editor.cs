using AdminTools;

namespace counterChanger
{
    public partial class UcCounterChanger
    {
        /// <summary>
        /// Редакторы значений конфигурации configId (cMain.Editor) от DLL устройства deviceId.
        /// </summary>
        public static int LoadConfigEditor(int deviceId, int configId)
        {
            return cMain.LoadEditors(deviceId, ref cMain.Editor);
        }
    }
}
