using System.Collections.Generic;

namespace ModemTools
{
    /// <summary>
    /// Узлы сети, считанные для формы модема (операция NET_TABLE с выводом в ModemForm).
    /// </summary>
    public static class ucModemNet
    {
        public static List<string> Nodes = new List<string>();

        /// <summary>
        /// Берет строку узла "L AAAAAAAAAAAA" из начала буфера ответа.
        /// </summary>
        public static void SetNewNodeData(char[] data)
        {
            Nodes.Add(new string(data, 0, Device.ReadNodesElementSize));
        }
    }
}
