/*
 * Builds request frames for reading a meter's address, factory number or type, and parses the
 * replies. GetPack stores the command and writes a frame into the caller's buffer. InPacketPrc
 * must follow it, because it decodes the reply according to that stored command.
 */
using System;
using System.Text;
using ModemTools;
using ScanWRMNet;

namespace MeterTools
{
    /// <summary>
    /// Пакеты протокола DLP (кадр 0x68, адрес счетчика - 6 байт BCD) для счетчика с адресом addr:
    /// чтение адреса, типа и заводского номера по их идентификаторам данных.
    /// </summary>
    public class CE208
    {
        private readonly string addr;
        /// <summary>
        /// Set by GetPack and read by InPacketPrc, so calling them out of order parses a reply as
        /// the wrong command.
        /// </summary>
        private COMMAND command;

        public CE208(string addr)
        {
            this.addr = addr;
        }

        /// <summary>
        /// Идентификатор данных команды, младшим байтом вперед.
        /// </summary>
        private static byte[] DataId(COMMAND cmd)
        {
            switch (cmd)
            {
                case COMMAND.READ_METER_ADDRESS: return new byte[] { 0x01, 0x04, 0x00, 0x04 };
                case COMMAND.READ_FACTORY_NUM: return new byte[] { 0x02, 0x04, 0x00, 0x04 };
                case COMMAND.READ_METER_TYPE: return new byte[] { 0x0B, 0x04, 0x00, 0x04 };
            }
            Main.ThrowErr("Команда не поддерживается протоколом DLP");
            return null;
        }

        public void GetPack(COMMAND cmd, ref byte[] data, ref int len)
        {
            command = cmd;
            byte[] id = DataId(cmd);
            for (int i = 0; i < id.Length; i++)
            {
                // Each byte gets 0x33 added, with wrap past 0xFF; for example, 0x01 becomes 0x34
                // and 0x0B becomes 0x3E. DataId returns a new array on every call, so the offset
                // never builds up.
                id[i] += 0x33;
            }
            byte[] frame = InheExchange.Frame(addr, id);
            // The data buffer must hold at least frame.Length bytes, or CopyTo throws.
            frame.CopyTo(data, 0);
            len = frame.Length;
        }

        /// <summary>
        /// Разбирает ответ на последнюю команду GetPack; кадр ошибки или чужой ответ - исключение.
        /// </summary>
        public void InPacketPrc(byte[] data, int len, ref MeterData meterData)
        {
            byte[] frame = new byte[len];
            Array.Copy(data, frame, len);
            byte[] value = InheExchange.AnswerData(frame, addr);
            if (value == null)
            {
                Main.ThrowErr("Некорректный ответ от счётчика");
            }
            switch (command)
            {
                case COMMAND.READ_METER_ADDRESS:
                    meterData.Addr = InheExchange.Digits(value);
                    break;
                case COMMAND.READ_FACTORY_NUM:
                    meterData.FacNumber = InheExchange.Digits(value);
                    break;
                case COMMAND.READ_METER_TYPE:
                    // The bytes are reversed before decoding, and the trimmed text is then mapped
                    // by RusTypeName; a null result is treated as an invalid reply.
                    Array.Reverse(value);
                    meterData.TypeDesc = Cstr.RusTypeName(Encoding.ASCII.GetString(value).Trim());
                    if (meterData.TypeDesc == null)
                    {
                        Main.ThrowErr("Некорректный ответ от счётчика");
                    }
                    break;
            }
        }
    }
}
