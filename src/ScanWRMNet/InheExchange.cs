/*
 * Builds a read frame for a meter addressed by a decimal number, checks whether a received frame
 * is whole, and decodes the serial number from the reply. Frame packs the address into six BCD
 * bytes, lowest pair first, and wraps the command bytes with start bytes, control code, length,
 * byte-sum checksum and terminator. IsComplete judges completeness from the length byte alone.
 * AnswerData then checks the control code, address, checksum and terminator before stripping the
 * identifier and the 0x33 offset. ParseAnswer ends the exchange after one answer and sets SN and
 * MeterType only when AnswerData accepts it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZALTETRABridge;

namespace ScanWRMNet
{
    class InheExchange: Exchange
    {
        public InheExchange()
        {
        }

  
        static byte CCSend = 0x11;
        static byte startCharacter = 0x68;
        static byte addressLength = 12;
        static byte terminator = 0x16;
        /// <summary>
        /// Offset carried by each data byte on the line; AnswerData subtracts it.
        /// </summary>
        static byte sendAdd = 0x33;
        /// <summary>
        /// 145 is 0x91, the reply control code that AnswerData requires.
        /// </summary>
        static byte CCWithoutNext = 145;
        
        protected override byte[] GetSendData()
        {
            return Frame(address, new Byte[] { 0x35, 0x37, 0x33, 0x37 });
        }

        /// <summary>
        /// Кадр чтения (C = 0x11) по адресу счетчика с байтами command (идентификатор данных + 0x33).
        /// </summary>
        internal static byte[] Frame(string address, byte[] command)
        {
            // The address is left-padded with zeros to 12 digits and packed lowest pair first, so
            // "123456" becomes 56 34 12 00 00 00.
            byte[] serNumber = ToBCD(address, 6);

            List<byte> buffer = new List<byte>(16);
            buffer.Add(startCharacter);
            foreach (byte value in serNumber)
            {
                buffer.Add(value);
            }
            buffer.Add(startCharacter);
            buffer.Add(CCSend);
            buffer.Add((byte)command.Length);
            foreach (byte value in command)
            {
                buffer.Add(value);
            }
            // The checksum is the byte sum, modulo 256, of everything from the first 0x68 through
            // the last data byte; with four data bytes the finished frame is 16 bytes long.
            buffer.Add(CalcBCC(buffer.ToArray(), (byte)buffer.Count));
            buffer.Add(terminator);

            return buffer.ToArray();
        }

        /// <summary>
        /// Кадр собран, когда за 0x68 пришли адрес, 0x68, C, L, L байт данных, CS и 0x16.
        /// </summary>
        protected override bool IsAllResive()
        {
            return IsComplete(receiveBytes);
        }

        private static bool IsComplete(List<byte> receiveBytes)
        {
            int start = receiveBytes.IndexOf(startCharacter);
            // The Count > start + 9 test guarantees the length byte exists before it is read.
            // After it come ten header bytes from 0x68 through L, then L data bytes, the checksum
            // and the terminator: with L = 8 the buffer needs 20 bytes from the start byte. Bytes
            // before the first 0x68 are ignored.
            return start >= 0 && receiveBytes.Count > start + 9
                && receiveBytes.Count >= start + 12 + receiveBytes[start + 9];
        }

        /// <summary>
        /// Ответ без продолжения (C = 0x91) с адресом счетчика и верной суммой: за четырьмя байтами
        /// идентификатора данных - номер в BCD, младшим байтом вперед, каждый байт + 0x33.
        /// </summary>
        protected override void ParseAnswer()
        {
            // Set before decoding, so even a refused answer ends the exchange, with SN left as it
            // was.
            IsEndExch = true;
            byte[] number = AnswerData(receiveBytes.ToArray(), address);
            if (number == null)
            {
                return;
            }
            SN = Digits(number);
            // The type is set only when AnswerData accepts the frame.
            MeterType = "CE208";
        }

        /// <summary>
        /// Данные ответа без продолжения (C = 0x91) с адресом счетчика и верной суммой: байты за
        /// четырьмя байтами идентификатора, каждый - 0x33; null, если ответ не такой.
        /// </summary>
        internal static byte[] AnswerData(byte[] frame, string address)
        {
            int start = Array.IndexOf(frame, startCharacter);
            // Finds the same first 0x68 as IsComplete, so both look at one frame.
            if (start < 0 || !IsComplete(frame.ToList()))
            {
                return null;
            }
            int length = frame[start + 9];
            int sumIndex = start + 10 + length;
            // The frame is refused if L is 4 or less, because no number follows the identifier. It
            // is also refused if it comes from another address or has a wrong checksum or
            // terminator.
            if (frame[start + 7] != startCharacter || frame[start + 8] != CCWithoutNext || length <= 4
                || !GetRange(frame, start + 1, addressLength / 2).SequenceEqual(ToAddress(address))
                || frame[sumIndex] != CalcBCC(GetRange(frame, start, 10 + length), (byte)(10 + length))
                || frame[sumIndex + 1] != terminator)
            {
                return null;
            }
            // Data starts at start + 14, past the 10 header bytes and the 4 identifier bytes.
            byte[] number = GetRange(frame, start + 14, length - 4);
            for (int i = 0; i < number.Length; i++)
            {
                number[i] = (byte)(number[i] - sendAdd);
            }
            return number;
        }

        /// <summary>
        /// Цифры числа в BCD, младшим байтом вперед.
        /// </summary>
        internal static string Digits(byte[] number)
        {
            // After the offset is removed, 78 56 34 12 is reversed to 12 34 56 78 and read nibble
            // by nibble as "12345678".
            return Encoding.ASCII.GetString(FromBCD(Reverse(number, (byte)number.Length), (byte)number.Length, false));
        }

        /// <summary>
        /// Packs pairs of hex-digit characters into bytes, high nibble first. For odd length the
        /// first character stands alone with a zero high nibble: "123" gives 0x01, 0x23, or 0x23,
        /// 0x01 when reversed.
        /// </summary>
        private static byte[] ToBCD(byte[] buffer, byte length, bool reversed)
        {
            int i = 0;
            List<byte> result = new List<byte>();
            int count = length;
            while (i < count)
            {
                int index;
                byte value;
                int highPart;
                if ((length % 2) != 0)
                {
                    index = i - 1;
                }
                else
                {
                    index = i;
                }
                byte high = index >= 0 ? ToByte(buffer[index]) : (byte)0;
                byte low = ToByte(buffer[index+1]);
                if (index >= 0)
                {
                    highPart = (high & 15) << 4;
                }
                else
                {
                    highPart = 0;
                }
                value = (byte)((low & 15) + highPart);
                if (reversed)
                {
                    result.Insert(0, value);
                }
                else
                {
                    result.Add(value);
                }

                i += 2;
            }
            return result.ToArray();
        }

        static private byte[] ToBCD(String str, byte reslength)
        {
            // Shorter strings get leading zeros, while longer ones are kept whole, so the result
            // can exceed reslength bytes.
            int minlength = reslength * 2;
            if (str.Length < minlength)
            {
                str = new String('0', (minlength - str.Length)) + str;
            }

            byte[] buffer = Encoding.ASCII.GetBytes(str);
            return ToBCD(buffer, (byte)buffer.Length, true);
        }

        /// <summary>
        /// Sums the first length bytes, wrapping around at 256.
        /// </summary>
        static private byte CalcBCC(byte[] buffer, byte length)
        {
            byte index;
            byte sum = 0;
            for (index = 0; index < length; index += 1)
            {
                sum = (byte)(buffer[index] + sum);
            }
            return sum;
        }

        /// <summary>
        /// Maps ASCII '0'-'9' to 0-9 and 'a'-'f' or 'A'-'F' to 10-15 by unsigned wrap-around range
        /// tests; any other byte comes back unchanged.
        /// </summary>
        static private byte ToByte(byte b)
        {
            if (((byte)(b + 0xd0)) <= 9)
            {
                b = (byte)(b - 0x30);
            }
            if (((byte)(b + 0x9f)) <= 5)
            {
                b = (byte)(b - 0x57);
            }
            if (((byte)(b + 0xbf)) <= 5)
            {
                b = (byte)(b - 0x37);
            }
            return b;
        }

        static private byte[] ToAddress(string addresCE)
        {
            return ToBCD(addresCE, 6);
        }

      


        /// <summary>
        /// Returns the first length bytes in reverse order.
        /// </summary>
        static private byte[] Reverse(byte[] buffer, byte length)
        {
            int i;
            List<byte> result = new List<byte>();
            for (i = 0; i < length; i += 1)
            {
                result.Insert(0, buffer[i]);
            }
            return result.ToArray();
        }

        static private byte[] GetRange(byte[] buffer, int index, int count)
        {
            if (count != 0)
            {
                byte[] resultBuffer = new byte[count];
                Array.Copy(buffer, index, resultBuffer, 0, count);

                return resultBuffer;
            }
            else
            {
                return new byte[0];
            }
        }

        /// <summary>
        /// Writes each byte as two ASCII characters, high nibble first, by adding 0x30 to each
        /// nibble; reversed puts later bytes first but keeps each pair's order, so 12 34 gives
        /// "3412".
        /// </summary>
        static private byte[] FromBCD(byte[] buffer, byte length, bool reversed)
        {
            List<byte> result = new List<byte>();
            byte low;
            byte high;
            byte value;
            int i = 0;
            int count = length;
            while (i < count)
            {
                value = buffer[i];
                low = (byte)(value & 15);
                high = (byte)(value >> 4);
                if (reversed)
                {
                    result.Insert(0, (byte)(low + 0x30));
                    result.Insert(0, (byte)(high + 0x30));
                }
                else
                {
                    result.Add((byte)(high + 0x30));
                    result.Add((byte)(low + 0x30));
                }
                i += 1;
            }
            return result.ToArray();
        }

    }

}
