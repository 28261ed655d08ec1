using ModemTools;

namespace MeterTools
{
    /// <summary>
    /// Пакеты протокола DLP (кадр 0x68) для счетчика с адресом addr.
    /// </summary>
    public class CE208
    {
        private readonly string addr;

        public CE208(string addr)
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
