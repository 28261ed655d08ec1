// Заглушка радиомодема CE831: имитация модема на другом конце PortModem. Отвечает на текстовые
// команды (строки с CRLF) из своего состояния: частота, идентификатор сети, скорости, задержка,
// мощность, версия, параметры модуля и таблица узлов радиосети.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Узел радиосети: модуль с адресом из 12 цифр на своем уровне маршрутизации; за ним может стоять
/// счетчик (Meter), недоступный узел не отвечает.
/// </summary>
public class CE831Node
{
    public string Id;
    public int Level;
    public bool Reachable = true;
    /// <summary>
    /// Связь с помехами: эхо теста связи приходит искаженным.
    /// </summary>
    public bool Noisy;
    public SimMeter Meter;

    public CE831Node(string id, int level, SimMeter meter = null)
    {
        Id = id;
        Level = level;
        Meter = meter;
    }
}

/// <summary>
/// Счетчик за модулем узла: отвечает на пакет, пришедший по радиосети, или молчит (null).
/// </summary>
public abstract class SimMeter
{
    public abstract byte[] Answer(byte[] request);
}

public class CE831Modem
{
    public uint Freq = 433920;
    public uint NetId = 1234;
    public string DataRate = "9600";
    public string SerialRate = "9600";
    public string IoDelay = "05";
    public uint Power = 0;
    /// <summary>
    /// Идет построение сети (MTNET): команды к узлам отвечают "ERR 2" до STOPMT.
    /// </summary>
    public bool Building;
    public string Addr = "000000000001";
    public string Version = "CE831C1 v2.07\r\nPO 12.03.2014\r\n";
    public List<CE831Node> Nodes = new List<CE831Node>();
    /// <summary>
    /// Принятые команды, по порядку.
    /// </summary>
    public List<string> Received = new List<string>();

    public const uint FreqMin = 430000;
    public const uint FreqMax = 470000;

    private static readonly string[] dataRates = { "1200", "2400", "4800", "9600", "19200", "38400", "57600" };
    private static readonly string[] serialRates = { "9600", "19200", "38400", "57600", "115200" };
    private const string End = "\r\n";
    private string line = "";

    /// <summary>
    /// Сеть: счетчики МЭК и DLP (один без чтения типа), модуль без счетчика с помехами на линии и
    /// недоступный узел.
    /// </summary>
    public CE831Modem()
    {
        Nodes.Add(new CE831Node("000000101001", 1, new SimIecMeter("CE303", "009217063000123", "21345")));
        Nodes.Add(new CE831Node("000000101002", 1, new SimDlpMeter("000000101002", "180412345678", "CE208")));
        Nodes.Add(new CE831Node("000000101003", 2) { Noisy = true });
        Nodes.Add(new CE831Node("000000101004", 2, new SimDlpMeter("000000101004", "180498765432", null)));
        Nodes.Add(new CE831Node("000000101005", 3, new SimIecMeter("CE301", "009217063000456", "21346")));
        Nodes.Add(new CE831Node("000000101006", 3) { Reachable = false });
    }

    /// <summary>
    /// Принимает символы с линии; на каждую законченную строку возвращает части ответа в том
    /// порядке, в каком модем их передает.
    /// </summary>
    public IEnumerable<string> Receive(string data)
    {
        List<string> chunks = new List<string>();
        line += data;
        int end;
        while ((end = line.IndexOf(End)) >= 0)
        {
            string cmd = line.Substring(0, end);
            line = line.Substring(end + End.Length);
            lock (Received)
            {
                Received.Add(cmd);
            }
            chunks.AddRange(Execute(cmd.Split(' ')));
        }
        return chunks;
    }

    private IEnumerable<string> Execute(string[] p)
    {
        uint v;
        switch (p[0])
        {
            case "DELNET":
                Nodes.Clear();
                return Ok();
            case "MTNET":
                Building = true;
                return Ok();
            case "STOPMT":
                Building = false;
                return Ok();
            case "STATUS":
                return Ok(Building ? "NOMIC" : "STOP");
            case "RDFREQ":
                return Ok(Freq.ToString());
            case "RDNETID":
                return Ok(NetId.ToString());
            case "WRFREQ":
                if (p.Length != 2 || !Number(p[1], out v) || v < FreqMin || v > FreqMax)
                {
                    return Err(1);
                }
                Freq = v;
                return Ok();
            case "WRNETID":
                if (p.Length != 2 || !Number(p[1], out v) || v > 65535)
                {
                    return Err(1);
                }
                NetId = v;
                return Ok();
            case "MRATE":
                return Set(p, dataRates, ref DataRate);
            case "RATE":
                return Set(p, serialRates, ref SerialRate);
            case "IODELAY":
                return Set(p, new[] { "05", "10", "15", "20", "25", "30", "35", "40" }, ref IoDelay);
            case "rfpow":
                if (p.Length != 2 || !Number(p[1], out v) || v > 3)
                {
                    return Err(1);
                }
                Power = v;
                return Ok();
            case "VER":
                // Версия - несколько строк без завершающего ответа: конец - тишина на линии.
                return Version.Split(new[] { End }, StringSplitOptions.RemoveEmptyEntries).Select(s => s + End);
            case "RD":
                return new[] { "PARA " + Freq + " " + NetId + " " + DataRate + " " + Addr + " " + Power + End };
            case "REGNODE":
                return Regnode(p);
            case "RDNODE":
                return ReadNodes(p);
            case "TST":
                return Test(p);
            case "PATH":
                return Path(p);
            case "CMD":
                return Command(p);
            default:
                return Err(1);
        }
    }

    private static IEnumerable<string> Ok(string par = null)
    {
        return new[] { par == null ? "OK" + End : "OK " + par + End };
    }

    private static IEnumerable<string> Err(int code)
    {
        return new[] { "ERR " + code + End };
    }

    private static bool Number(string s, out uint v)
    {
        v = 0;
        return s.Length > 0 && s.All(char.IsDigit) && uint.TryParse(s, out v);
    }

    private static IEnumerable<string> Set(string[] p, string[] allowed, ref string field)
    {
        if (p.Length != 2 || !allowed.Contains(p[1]))
        {
            return Err(1);
        }
        field = p[1];
        return Ok();
    }

    private CE831Node Find(string id)
    {
        return Nodes.FirstOrDefault(n => n.Id == id);
    }

    /// <summary>
    /// Модули из списка (до 8) переходят на частоту модема: сначала "OK n", после рассылки - "BC END".
    /// </summary>
    private IEnumerable<string> Regnode(string[] p)
    {
        if (p.Length < 2 || p.Length > 9 || !p.Skip(1).All(id => id.Length > 0 && id.Length <= 12 && id.All(char.IsDigit)))
        {
            return Err(1);
        }
        if (Building)
        {
            return Err(2);
        }
        return new[] { "OK " + (p.Length - 1) + End, "BC END" + End };
    }

    /// <summary>
    /// "RDNODE" - число узлов; "RDNODE id n" - до n узлов, начиная с узла id ("0" - с первого),
    /// строками "L AAAAAAAAAAAA", в конце "F FFFFFFFFFFFF".
    /// </summary>
    private IEnumerable<string> ReadNodes(string[] p)
    {
        if (p.Length == 1)
        {
            return new[] { "TOTAL " + Nodes.Count + End };
        }
        uint n;
        if (p.Length != 3 || !Number(p[2], out n) || n == 0)
        {
            return Err(1);
        }
        if (Building)
        {
            return Err(2);
        }
        int first = p[1] == "0" ? 0 : Nodes.FindIndex(node => node.Id == p[1]);
        if (first < 0)
        {
            return Err(3);
        }
        StringBuilder page = new StringBuilder("OK" + End);
        foreach (CE831Node node in Nodes.Skip(first).Take((int)n))
        {
            page.Append(node.Level).Append(' ').Append(node.Id).Append(End);
        }
        return new[] { page.Append("F FFFFFFFFFFFF" + End).ToString() };
    }

    /// <summary>
    /// Проверка связи: узел возвращает n байт 0, 1, ..., n-1.
    /// </summary>
    private IEnumerable<string> Test(string[] p)
    {
        uint n;
        if (p.Length != 3 || !Number(p[2], out n) || n == 0 || n > 180)
        {
            return Err(1);
        }
        return Remote(p[1], n, node => Enumerable.Range(0, (int)n).Select(i => (byte)(node.Noisy && i == n - 1 ? i ^ 0x10 : i)).ToArray());
    }

    /// <summary>
    /// Пакет счетчику за узлом: "CMD id len hh hh ...", ответ счетчика - в строке "ANS".
    /// </summary>
    private IEnumerable<string> Command(string[] p)
    {
        uint len;
        byte[] data = new byte[Math.Max(0, p.Length - 3)];
        for (int i = 0; i < data.Length; i++)
        {
            if (p[i + 3].Length != 2 || !byte.TryParse(p[i + 3], System.Globalization.NumberStyles.HexNumber, null, out data[i]))
            {
                return Err(1);
            }
        }
        if (p.Length < 4 || !Number(p[2], out len) || len == 0 || len > 180)
        {
            return Err(1);
        }
        return Remote(p[1], (uint)data.Length, node => node.Meter == null ? null : node.Meter.Answer(data));
    }

    private IEnumerable<string> Remote(string id, uint sent, Func<CE831Node, byte[]> answer)
    {
        CE831Node node = Find(id);
        if (node == null)
        {
            return Err(3);
        }
        if (Building)
        {
            return Err(2);
        }
        byte[] data = node.Reachable ? answer(node) : null;
        string reply = data == null ? "NO ANS" : "ANS " + string.Join(" ", data.Select(b => b.ToString("X2")));
        return new[] { "OK " + sent + End, reply + End };
    }

    /// <summary>
    /// Маршрут до узла: модем, по одному узлу каждого нижнего уровня, сам узел. Текст без
    /// завершающего ответа.
    /// </summary>
    private IEnumerable<string> Path(string[] p)
    {
        CE831Node node = p.Length == 2 ? Find(p[1]) : null;
        if (node == null)
        {
            return Err(3);
        }
        List<string> route = new List<string> { Addr };
        for (int level = 1; level < node.Level; level++)
        {
            CE831Node hop = Nodes.FirstOrDefault(n => n.Level == level);
            if (hop != null)
            {
                route.Add(hop.Id);
            }
        }
        route.Add(node.Id);
        return new[] { string.Join(" > ", route) };
    }
}
