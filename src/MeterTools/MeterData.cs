using ModemTools;

namespace MeterTools
{
    /// <summary>
    /// Запросы к счетчику, которые строят упаковщики протоколов.
    /// </summary>
    public enum COMMAND { OPEN_SESSION, SET_RATE, READ_METER_ADDRESS, READ_METER_TYPE, READ_FACTORY_NUM }

    /// <summary>
    /// Данные счетчика, считанные при Plug And Play.
    /// </summary>
    public class MeterData
    {
        public string TypeDesc;
        public string Addr;
        public string FacNumber;
        public PNP_METERS_PROTOCOLS meterProt;
    }
}
