using ModemTools;

namespace MeterTools
{
    /// <summary>
    /// Пакеты протокола МЭК (IEC) для счетчика с адресом addr.
    /// </summary>
    public class Mak
    {
        private readonly string addr;

        public Mak(string addr)
        {
            this.addr = addr;
        }

        public void GetPack(COMMAND cmd, ref byte[] data, ref int len)
        {
            len = 0;
        }

        public void InPacketPrc(byte[] data, int len, ref MeterData meterData)
        {
            Main.ThrowErr("Некорректный ответ от счётчика");
        }
    }
}
