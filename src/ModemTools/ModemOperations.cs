using System.Collections.Generic;

namespace ModemTools
{
    /// <summary>
    /// Места операций в ModemOperations.Operations; N - число операций.
    /// </summary>
    public enum ModemOpsIndex
    {
        MTNET, STOPMT, DELNET, NET_TABLE, STATUS, DATA_RATE, SERIAL_RATE, IO_DELAY, FREQ, NET_ID, TEST,
        SET_LOW_POWER, REGNODE, PATH, VER, PNP_OP, BASE833_ID, BASE833_7X_PASSWD, N
    }

    public enum OPER_TYPE { READ, WRITE, EXECUTE }

    /// <summary>
    /// Куда выводится результат операции: форма модема или таблица сети.
    /// </summary>
    public enum SetDataVisual { ModemForm, NetTable }

    public enum PNP_METERS_PROTOCOLS { MAK, DLP }

    /// <summary>
    /// Одна операция модема: флаг выполнения, параметры и результат.
    /// </summary>
    public class ModemPar
    {
        public bool ExecuteFl;
        public uint Val;
        public string StrVal = "";
        public string StrVal1 = "";
        public List<string> StrList = new List<string>();
        public string[] Strs = new string[0];
        public OPER_TYPE OperType;
        public SetDataVisual SetVisual;
        public PnpExecuteParams PnpPars;
    }

    /// <summary>
    /// Набор операций, которые выполняет Device.ExecuteModemCmd.
    /// </summary>
    public class ModemOperations
    {
        public ModemPar[] Operations = new ModemPar[(int)ModemOpsIndex.N];

        public ModemOperations()
        {
            Reset();
        }

        /// <summary>
        /// Снимает все операции с их параметрами перед новой командой.
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < Operations.Length; i++)
            {
                Operations[i] = new ModemPar();
            }
        }
    }

    /// <summary>
    /// Параметры модуля, считанные командой RD.
    /// </summary>
    public class ExecuteModulePars
    {
        public string Freq = "";
        public string NetId = "";
        public string Addr = "";
    }

    /// <summary>
    /// Параметры Plug And Play: протоколы в порядке опроса и что считывать со счетчика.
    /// </summary>
    public class PnpExecuteParams
    {
        public List<PNP_METERS_PROTOCOLS> Protocols = new List<PNP_METERS_PROTOCOLS> { PNP_METERS_PROTOCOLS.MAK, PNP_METERS_PROTOCOLS.DLP };
        public bool ReadMeterAddress = true;
        public bool ReadMeterFacNum = true;
    }
}
