using System;

namespace ce308.ExtMeter
{
    /// <summary>
    /// Код OBIS из шести чисел A.B.C.D.E.F; разделители - точки или запятые.
    /// </summary>
    public class ObisCode
    {
        public byte[] Bytes = new byte[6];

        public ObisCode(string obis)
        {
            string[] parts = obis.Split(new char[] { '.', ',' });
            if (parts.Length != 6)
                throw new FormatException("Неверный код OBIS: " + obis);
            for (int i = 0; i < 6; i++)
                Bytes[i] = byte.Parse(parts[i].Trim());
        }
    }
}
