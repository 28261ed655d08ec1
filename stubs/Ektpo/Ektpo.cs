// Заглушка канала связи с радиомодемом CE831 (Ektpo и PortModem): вместо последовательного порта
// за ними стоит имитация модема (CE831Modem), отвечающая на его текстовые команды.
using System;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Порт, к которому подключен модем. Открытый порт отдает строки модему и принимает его ответ.
/// </summary>
public static class PortModem
{
    /// <summary>
    /// Модем на другом конце линии.
    /// </summary>
    public static CE831Modem Modem = new CE831Modem();
    /// <summary>
    /// Сколько миллисекунд ждать данных, прежде чем считать линию затихшей.
    /// </summary>
    public static int ReadTimeout = 100;

    private static bool opened;
    private static readonly LinkedList<string> input = new LinkedList<string>();

    internal static void OpenPort()
    {
        lock (input)
        {
            input.Clear();
            opened = true;
        }
    }

    public static void ClosePort()
    {
        opened = false;
    }

    public static void ClosePortTry()
    {
        try
        {
            ClosePort();
        }
        catch
        {
        }
    }

    internal static void Write(string data)
    {
        CheckOpened();
        foreach (string chunk in Modem.Receive(data))
        {
            lock (input)
            {
                input.AddLast(chunk);
            }
        }
    }

    /// <summary>
    /// Читает то, что модем уже передал, не больше count символов; TimeoutException - линия молчит.
    /// </summary>
    internal static int Read(char[] buf, int offset, int count)
    {
        CheckOpened();
        lock (input)
        {
            if (input.Count > 0)
            {
                string chunk = input.First.Value;
                int n = Math.Min(count, chunk.Length);
                chunk.CopyTo(0, buf, offset, n);
                input.RemoveFirst();
                if (n < chunk.Length)
                {
                    input.AddFirst(chunk.Substring(n));
                }
                return n;
            }
        }
        Thread.Sleep(ReadTimeout);
        throw new TimeoutException("Истек тайм-аут чтения из порта");
    }

    private static void CheckOpened()
    {
        if (!opened)
        {
            throw new InvalidOperationException("Порт модема закрыт");
        }
    }
}

/// <summary>
/// Канал обмена строками с модемом через PortModem.
/// </summary>
public class Ektpo
{
    public void OpenCommChan()
    {
        PortModem.OpenPort();
    }

    public void ExecuteCommSendString(string data)
    {
        PortModem.Write(data);
    }

    public int ExecuteCommGetString(char[] buf, int offset, int count)
    {
        return PortModem.Read(buf, offset, count);
    }
}
