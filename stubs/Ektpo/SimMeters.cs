// Заглушка счетчиков за модулями радиосети имитации модема CE831: счетчик МЭК (IEC, 7 бит с
// битом четности) и счетчик с кадром 0x68 (DLP). Каждый ответ строится из запроса.
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Счетчик МЭК: запрос "/?!" SOH "R1" STX команда "()" ETX BCC на SNUMB (заводской номер) и IDENT
/// (тип), выбор режима ACK "0" Z "1" CR LF (ответ SOH "P0" STX "(адрес)" ETX BCC). Байты идут с
/// битом четности; запрос с ошибкой четности или суммы получает NAK.
/// </summary>
public class SimIecMeter : SimMeter
{
    public string Type;
    public string Number;
    public string Address;

    public SimIecMeter(string type, string number, string address)
    {
        Type = type;
        Number = number;
        Address = address;
    }

    public override byte[] Answer(byte[] request)
    {
        if (request.Any(b => Parity(b) != b))
        {
            return WithParity(new byte[] { 0x15 });
        }
        request = request.Select(b => (byte)(b & 0x7F)).ToArray();
        string text = Encoding.ASCII.GetString(request);
        if (text == "\u0006" + "051\r\n")
        {
            return WithParity(Block("\u0001P0\u0002", "(" + Address + ")"));
        }
        int stx = text.IndexOf('\u0002');
        if (!text.StartsWith("/?!\u0001R1") || stx < 0 || !text.EndsWith("()\u0003" + (char)Bcc(request.Take(request.Length - 1), 0x01)))
        {
            return WithParity(new byte[] { 0x15 });
        }
        string command = text.Substring(stx + 1, text.Length - stx - 5);
        string value = command == "SNUMB" ? Number : command == "IDENT" ? Type : null;
        return WithParity(value == null ? new byte[] { 0x15 } : Block("\u0002" + command, "(" + value + ")"));
    }

    private static byte[] Block(string head, string body)
    {
        List<byte> block = Encoding.ASCII.GetBytes(head + body + "\u0003").ToList();
        block.Add(Bcc(block, 0x02));
        return block.ToArray();
    }

    /// <summary>
    /// Сумма байтов после последнего байта start (SOH в запросе, STX в ответе) до ETX включительно,
    /// 7 бит.
    /// </summary>
    private static byte Bcc(IEnumerable<byte> data, byte start)
    {
        byte sum = 0;
        foreach (byte b in data)
        {
            sum += b;
            if (b == start)
            {
                sum = 0;
            }
        }
        return (byte)(sum & 0x7F);
    }

    /// <summary>
    /// Байт с битом четности в старшем разряде: число единиц четное.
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

    private static byte[] WithParity(byte[] data)
    {
        return data.Select(Parity).ToArray();
    }
}

/// <summary>
/// Счетчик с кадром 0x68: 0x68, адрес (6 байт BCD, младший первым), 0x68, C, L, данные + 0x33,
/// сумма, 0x16. Чтение (C = 0x11) идентификаторов 04 00 04 01 (адрес), 04 00 04 02 (номер),
/// 04 00 04 0B (тип, если Type задан); на другие - кадр ошибки (C = 0xD1). Чужой адрес - молчание.
/// </summary>
public class SimDlpMeter : SimMeter
{
    public string Address;
    public string Number;
    public string Type;

    public SimDlpMeter(string address, string number, string type)
    {
        Address = address;
        Number = number;
        Type = type;
    }

    public override byte[] Answer(byte[] r)
    {
        byte[] address = Bcd(Address);
        if (r.Length < 16 || r[0] != 0x68 || r[7] != 0x68 || r[8] != 0x11 || r.Length != 12 + r[9]
            || !r.Skip(1).Take(6).SequenceEqual(address) || r[r.Length - 2] != Sum(r.Take(r.Length - 2)) || r[r.Length - 1] != 0x16)
        {
            return null;
        }
        byte[] id = r.Skip(10).Take(4).Select(b => (byte)(b - 0x33)).ToArray();
        byte[] data = null;
        if (id.SequenceEqual(new byte[] { 0x01, 0x04, 0x00, 0x04 }))
        {
            data = address;
        }
        else if (id.SequenceEqual(new byte[] { 0x02, 0x04, 0x00, 0x04 }))
        {
            data = Bcd(Number);
        }
        else if (id.SequenceEqual(new byte[] { 0x0B, 0x04, 0x00, 0x04 }) && Type != null)
        {
            data = Encoding.ASCII.GetBytes(Type.PadRight(10)).Reverse().ToArray();
        }
        List<byte> frame = r.Take(8).ToList();
        if (data == null)
        {
            frame.AddRange(new byte[] { 0xD1, 1, 0x02 + 0x33 });
        }
        else
        {
            frame.Add(0x91);
            frame.Add((byte)(4 + data.Length));
            frame.AddRange(r.Skip(10).Take(4));
            frame.AddRange(data.Select(b => (byte)(b + 0x33)));
        }
        frame.Add(Sum(frame));
        frame.Add(0x16);
        return frame.ToArray();
    }

    /// <summary>
    /// 12 цифр в 6 байт BCD, младшие цифры первыми.
    /// </summary>
    private static byte[] Bcd(string digits)
    {
        return Enumerable.Range(0, 6).Select(i => (byte)(((digits[10 - 2 * i] - '0') << 4) | (digits[11 - 2 * i] - '0'))).ToArray();
    }

    private static byte Sum(IEnumerable<byte> data)
    {
        byte sum = 0;
        foreach (byte b in data)
        {
            sum += b;
        }
        return sum;
    }
}
