/*
 * Reads a meter over an IEC-style text protocol, where each request is an ASCII line asking for
 * one named value, ended by ETX and a 7-bit block check. GetSendData picks the request name by
 * CntReq, so the first request asks for SNUMB and the next for IDENT. IsAllResive waits for a lone
 * ACK or NAK, or for the byte after ETX. ParseAnswer stores the bracketed value as SN on the first
 * answer and as MeterType on the next, ending the exchange by the second answer at the latest.
 */
using System.Collections.Generic;
using System.Text;
using ZALTETRABridge;
using ZALTETRA_Protocols;


namespace ScanWRMNet
{
    class MekExchange: Exchange
    {
        public MekExchange()
        {
            isLastCommand = true;
            commandIndex = 0;
        }

        protected override byte[] GetSendData()
        {
            string[] commands = new string[] { "SNUMB", "IDENT", "VINFO", "FWDAT" };
            
            return IecRequest(commands[CntReq]);
        }

        /// <summary>
        /// Запрос МЭК "/?!" SOH "R1" STX команда "()" ETX и BCC.
        /// </summary>
        internal static byte[] IecRequest(string command)
        {
            string buffer_text = "/?!" + "\u0001" + "R1" + "\u0002" + command + "()" + "\u0003";
            List<byte> buffer = new List<byte>();
            byte[] buf = Encoding.ASCII.GetBytes(buffer_text);
            foreach (byte value in buf)
            {
                buffer.Add(value);
            }
            // The check sums the bytes after SOH through ETX and keeps the low 7 bits.
            byte bcc = CalculateBCC(buffer);
            buffer.Add(bcc);
            return buffer.ToArray();

        }

        /// <summary>
        /// Ответ - один байт ACK или NAK либо текст до ETX и байт BCC за ним.
        /// </summary>
        protected override bool IsAllResive()
        {
            if (receiveBytes.Count == 1 && (receiveBytes[0] == ACK || receiveBytes[0] == NAK))
            {
                return true;
            }
            int index = receiveBytes.IndexOf(ETX);
            // The byte after ETX is the check, so an answer ending in ETX is not yet whole until
            // that byte arrives.
            return index >= 0 && index < receiveBytes.Count - 1;
        }

        /// <summary>
        /// Значение в скобках ответа с верной BCC: на SNUMB - заводской номер, на IDENT - тип
        /// счетчика. Без номера обмен окончен сразу, с номером - после IDENT.
        /// </summary>
        protected override void ParseAnswer()
        {
            readValue = AnswerValue(receiveBytes);
            if (CntReq == 0)
            {
                SN = readValue;
                // An empty value, caused by a bad check or missing brackets, ends the exchange
                // without asking for the type.
                IsEndExch = SN == "";
            }
            else
            {
                MeterType = readValue;
                IsEndExch = true;
            }
        }

        /// <summary>
        /// Значение в скобках ответа с верной BCC, иначе "".
        /// </summary>
        internal static string AnswerValue(List<byte> answer)
        {
            if (ValidationBCC(answer))
            {
                string text = Encoding.ASCII.GetString(answer.ToArray());
                int begin = text.IndexOf('(');
                int end = text.IndexOf(')');
                if (begin >= 0 && end > begin)
                {
                    // Takes the text between the first '(' and the first ')', so "X(ABC)" gives
                    // "ABC"; a ')' before the '(' gives "".
                    return text.Substring(begin + 1, end - begin - 1);
                }
            }
            return "";
        }

        private static byte CalculateBCC(List<byte> buffer)
        {
            int i;
            byte result = 0;
            for (i = 0; i < buffer.Count; i += 1)
            {
                result += buffer[i];
                if (buffer[i] == SOH)
                {
                    result = 0;
                }
            }
            return (byte)(result & 0x7F);
        }

        private static bool ValidationBCC(List<byte> buffer)
        {
            int i;
            byte result = 0;
            for (i = 0; i < buffer.Count-1; i += 1)
            {
                byte tmp = buffer[i];
                result += tmp;
                if (tmp == ETX)
                {
                    // Answers are checked from the byte after STX through ETX, and with no STX the
                    // sum starts at the first byte. A lone ACK or NAK has no ETX and fails.
                    return buffer[i+1] == (byte)(result & 0x7F);
                }
                if (buffer[i] == STX)
                {
                    result = 0;
                }
            }
            return false;

        }
        private static byte ACK = 0x06;
        private static byte NAK = 0x15;
        private static byte STX = 0x02;
        /// <summary>
        /// Static, so the last value read is shared by all instances.
        /// </summary>
        private static string readValue = "";
        private static byte SOH = 0x01;
        private static byte EOT = 0x04;
        private static byte ETX = 0x03;


        private bool isLastCommand;
        private int commandIndex;

    }
}
