/*
 * Builds a DLMS value from a buffer the library fills: the first byte picks the type, which sets
 * how many following bytes are copied into value_p, and integer types are also folded big-endian
 * into intval and longval.
 */
using System;

namespace ce308
{
    public partial class VARVALUE_CS
    {
        /// <summary>
        /// Значение DLMS в A-XDR из буфера библиотеки: байт типа, затем данные (строки - с байтом
        /// длины, целые - старшим байтом вперед).
        /// </summary>
        public VARVALUE_CS(IntPtr buf, uint len)
        {
            byte[] raw = GetArray(buf, len);
            valType = raw[0];
            int size;
            switch (valType)
            {
                case 9:     // строка октетов
                case 10:    // видимая строка
                    // Both string types are stored as 9, with one length byte, so at most 255
                    // bytes are copied.
                    valType = 9;
                    valLength = raw[1];
                    value_p = new byte[valLength];
                    Array.Copy(raw, 2, value_p, 0, valLength);
                    return;
                case 2:     // структура: число полей, затем поля
                    // A structure keeps every byte after the type byte and sets no integer value.
                    size = (int)len - 1;
                    break;
                case 15: case 17: size = 1; break;
                case 16: case 18: size = 2; break;
                case 5: case 6: size = 4; break;
                case 20: case 21: size = 8; break;
                default:
                    throw new Exception("Неизвестный тип DLMS " + valType);
            }
            valLength = size;
            value_p = new byte[size];
            Array.Copy(raw, 1, value_p, 0, size);
            if (valType == 2)
                return;
            for (int i = 0; i < size; i++)
                intval = (intval << 8) | value_p[i];
            // знаковые типы: 15, 16, 5, 20
            bool signed = valType == 15 || valType == 16 || valType == 5 || valType == 20;
            if (signed && size < 8 && (value_p[0] & 0x80) != 0)
                intval |= ulong.MaxValue << (size * 8);
            // Only the low 32 bits are kept, so 8-byte values can lose their upper half.
            longval = (int)intval;
        }
    }
}
