using System;
using System.Collections.Generic;
using System.Text;
using ModemTools;
using ScanWRMNet;

namespace MeterTools
{
    /// <summary>
    /// Пакеты протокола МЭК (IEC) для счетчика за модулем addr: тип (IDENT), выбор режима обмена
    /// (ответ P0 с адресом счетчика) и заводской номер (SNUMB). Байты идут по 7 бит с битом
    /// четности в старшем разряде.
    /// </summary>
    public class Mak
    {
        private COMMAND command;

        private const byte NAK = 0x15;
        /// <summary>
        /// ACK, протокол "0", скорость "5" (9600 бит/с), режим программирования "1", CR LF.
        /// </summary>
        private const string SetRateRequest = "\u0006" + "051\r\n";

        /// <summary>
        /// Счетчик за модулем addr - единственный на его линии, поэтому запрос МЭК идет без адреса.
        /// </summary>
        public Mak(string addr)
        {
        }

        public void GetPack(COMMAND cmd, ref byte[] data, ref int len)
        {
            command = cmd;
            byte[] pack;
            switch (cmd)
            {
                case COMMAND.OPEN_SESSION: pack = MekExchange.IecRequest("IDENT"); break;
                case COMMAND.SET_RATE: pack = Encoding.ASCII.GetBytes(SetRateRequest); break;
                case COMMAND.READ_FACTORY_NUM: pack = MekExchange.IecRequest("SNUMB"); break;
                default: Main.ThrowErr("Команда не поддерживается протоколом МЭК"); return;
            }
            for (int i = 0; i < pack.Length; i++)
            {
                data[i] = Parity(pack[i]);
            }
            len = pack.Length;
        }

        /// <summary>
        /// Разбирает ответ на последнюю команду GetPack.
        /// </summary>
        public void InPacketPrc(byte[] data, int len, ref MeterData meterData)
        {
            List<byte> answer = new List<byte>();
            for (int i = 0; i < len; i++)
            {
                if (Parity(data[i]) != data[i])
                {
                    Main.ThrowErr("В ответе счётчика обнаружена ошибка при проверке бита чётности.");
                }
                answer.Add((byte)(data[i] & 0x7F));
            }
            if (answer.Count == 1 && answer[0] == NAK)
            {
                Main.ThrowErr("МЭК-счётчик вернул NACK.");
            }
            string value = MekExchange.AnswerValue(answer);
            switch (command)
            {
                case COMMAND.OPEN_SESSION:
                    if (value == "")
                    {
                        Main.ThrowErr("Не удалось определить тип/версию MЭК-счётчика. Некорректный ответ счётчика.");
                    }
                    meterData.TypeDesc = Cstr.RusTypeName(value);
                    if (meterData.TypeDesc == null)
                    {
                        Main.ThrowErr("Неизвестный(неподдерживаемый) тип МЭК-счётчика.");
                    }
                    break;
                case COMMAND.SET_RATE:
                    if (value == "" || answer[0] != 0x01)
                    {
                        Main.ThrowErr("Некорректный ответ МЭК-счётчика при установке скорости обмена.");
                    }
                    meterData.Addr = value;
                    break;
                case COMMAND.READ_FACTORY_NUM:
                    if (value == "")
                    {
                        Main.ThrowErr("Некорректный ответ МЭК-счётчика при чтении заводского номера.");
                    }
                    meterData.FacNumber = value;
                    break;
            }
        }

        /// <summary>
        /// Байт с битом четности в старшем разряде: число единиц в байте четное.
        /// </summary>
        private static byte Parity(byte b)
        {
            int ones = 0;
            for (int i = 0; i < 7; i++)
            {
                ones += (b >> i) & 1;
            }
            return (byte)((b & 0x7F) | (ones % 2 << 7));
        }
    }
}
