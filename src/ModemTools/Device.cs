/*
 * Talks to a serial modem in a line-based text protocol and runs batches of modem operations on a
 * worker thread. Every command is sent through EktpoObj with CR LF appended. The reply is gathered
 * into a fixed char buffer and matched against the Answers prefixes, with extra multi-line parsing
 * for the TST/CMD, paged RDNODE, REGNODE and PATH/VER commands. The send path is layered: the raw
 * read loop, then timeout-to-error and progress, then the expected-answer check and decoding of
 * "ERR n". ExecuteModemCmd and ExecuteModuleCmd start threads that open the channel, run the
 * operations flagged in a ModemOperations table in a fixed order, and write results back into that
 * table or into the modem and network-table views. State such as DelayFl, StopFl,
 * CurModemOperations, LastReadNodeId and MaxNodesRequest is static and shared, so only one command
 * sequence can run at a time without them interfering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using System.Media;
using MeterTools;
using Microsoft.Win32;
using System.Security.Cryptography;
using ModemTools;




namespace ModemTools
{
    /// <summary>
    /// Every field and method is static, so the class works as one shared modem driver and there is
    /// no per-instance state.
    /// </summary>
    public class Device
    {
        /// <summary>
        /// Filled by ReadModulePars on the module-command thread; ucModule.FillModuleData is then
        /// called to display it.
        /// </summary>
        public static ExecuteModulePars ModulePars = new ExecuteModulePars();
        /// <summary>
        /// Cleared at the start of ExecuteCmds and set after every command by
        /// SendCommandCheckTimeOut, so the first command of a run goes out at once and each later
        /// one waits DelayBetweenCmd ms before being sent.
        /// </summary>
        private static bool DelayFl = false;
        /// <summary>
        /// Set by ExecuteModemCmd and cleared in the finally block of ExecuteCmds_Proc;
        /// CheckThreads aborts the thread through it. Threads started by ExecuteModuleCmd are not
        /// stored here.
        /// </summary>
        private static Thread ThreadModemCmd = null;
        /// <summary>
        /// Holds -1 until a "TOTAL n" reply has been parsed; ReadNetNodes resets it to -1 first, so
        /// a failed read leaves it at -1.
        /// </summary>
        public static int TotalNodesN = -1;
        /// <summary>
        /// Page size for paged RDNODE requests. ReadNetNodes overwrites it from the NET_TABLE
        /// operation, and the RDNODE reply parser uses it to tell a complete list from a partial
        /// page.
        /// </summary>
        public static uint MaxNodesRequest = 10;
        /// <summary>
        /// Transport for all traffic: every command is written and every reply chunk read through
        /// this object.
        /// </summary>
        public static Ektpo EktpoObj = new Ektpo();

        /// <summary>
        /// The first eight values, OK to BC_END, line up index for index with Answers, and
        /// MODEM_ANS_N is the upper bound of the loop in CommonCmdParcer. Reordering either list
        /// breaks reply matching. The values after MODEM_ANS_N are produced by the parsing code,
        /// not matched in text.
        /// </summary>
        public enum DeviceAns
        {
            OK, OK_PAR, ERR, MODULE_PARA, TOTAL_NODES, NO_ANS, ANS, BC_END, MODEM_ANS_N, UNKNOWN, NOT_FIND, DONE_ALL, DONE_PART, DEFAULT
        }
        /// <summary>
        /// Numeric code that follows "ERR " in a device reply. ErrAnalizing accepts only a
        /// one-character code.
        /// </summary>
        private enum ModemErr
        {
            UNKNOWN_CMD = 1,
            NETWORK_BUSY = 2,
            ID_NOT_EXIST = 3
        }
        /// <summary>
        /// NOMIC and STOP are indexes into ModemNetStatusAns. N is both the count and the "not
        /// found" result of FindModemAns.
        /// </summary>
        public enum ModemNetStatus
        {
            NOMIC = 0,
            STOP = 1,
            N = 2
        }

        /// <summary>
        /// Sent as the length field of every CMD command built by SendMeterData, whatever the real
        /// packet length is.
        /// </summary>
        public const byte PackLenMax = 180;
        public const byte PackLenSymbolsMax = 3;
        public const byte AddrMaxSymbols = 12;
        public const byte RoutingLevelMaxSymbols = 1;
        public const byte DelayByteSize = 2;
        /// <summary>
        /// At most this many node ids go into one REGNODE command. GetOpsToExecute uses the same
        /// value to count REGNODE progress steps.
        /// </summary>
        public const byte RegnodePackModulesMax = 8;

        /// <summary>
        /// Length of one node record line before its CR LF, equal to the length of ReadNodesEnd.
        /// The parser reads the node id from offset 2 for AddrMaxSymbols chars, then drops the
        /// record plus CR LF, which is 16 chars.
        /// </summary>
        public const byte ReadNodesElementSize = 14;
        public const string CmdReadSettings = "RD";
        public const string CmdWriteSettings = "WR";
        public const string CmdDelnet = "DELNET";
        public const string CmdMtnet = "MTNET";
        public const string CmdStopmt = "STOPMT";
        public const string CmdRdFreq = "RDFREQ";
        public const string CmdWrFreq = "WRFREQ";
        public const string CmdRdStatus = "STATUS";
        public const string CmdWrDataRate = "MRATE";
        public const string CmdWrSerialRate = "RATE";
        public const string CmdWrIOdelay = "IODELAY";
        public const string CmdRdNetId = "RDNETID";
        public const string CmdWrNetId = "WRNETID";
        public const string CmdRdNode = "RDNODE";
        public const string CmdTest = "TST";
        public const string CmdData = "CMD";
        public const string CmdSetLowPower = "rfpow";
        public const string CmdRegnode = "REGNODE";
        public const string CmdPath = "PATH";
        public const string CmdVer = "VER";

        /// <summary>
        /// Terminator record of a node list page. Its presence in a line ends the RDNODE reply.
        /// </summary>
        public const string ReadNodesEnd = "F FFFFFFFFFFFF";
        /// <summary>
        /// Appended to every outgoing command. It is also the line terminator searched for in
        /// replies.
        /// </summary>
        public const string CmdEnd = "\r\n";
        /// <summary>
        /// Minimum number of space separators that ReadModulePars requires in the PARA reply.
        /// </summary>
        public const ushort ModuleParsN = 3;
        /// <summary>
        /// Size of every answer buffer. NullArrayData clears this many chars, and a reply that
        /// grows past it raises an error.
        /// </summary>
        public const ushort MaxAnsLen = 4095;

        /// <summary>
        /// Timeouts are in milliseconds and compared against Environment.TickCount.
        /// fMain.Settings.WaitAnswerAddTimeOut is added to each of them in the read loop.
        /// </summary>
        private const uint AtCmdTimeout = 30 * 1000;
        /// <summary>
        /// Replaces the current timeout once a TST, CMD or REGNODE command has been acknowledged
        /// with "OK ".
        /// </summary>
        private const uint TstAnsTimeout = 20 * 1000;
        /// <summary>
        /// Passed by ExecuteRegnode. It applies only until the first "OK " line, after which the
        /// REGNODE branch switches to TstAnsTimeout.
        /// </summary>
        private const uint RegnodeTimeout = 60 * 1000;
        
        private const int DelayBetweenCmd = 50;
        private const char CstrParsSeparator = ' ';

        /// <summary>
        /// When true, every command advances the progress bar. ExecutePnp turns it off and steps
        /// once per node instead, and ExecuteCmds_Proc turns it back on in its finally block.
        /// </summary>
        protected static bool ProgressUpdateFl = true;
        /// <summary>
        /// Id of the last node record of the previous RDNODE page. It is sent as the start
        /// parameter of the next request, and a record with this id is not passed to the views
        /// again. It starts at "0".
        /// </summary>
        private static string LastReadNodeId;
        /// <summary>
        /// Set at the start of ExecuteCmds so that the RDNODE parser inside the read loop can check
        /// the NET_TABLE view choice and the BASE833 values.
        /// </summary>
        private static ModemOperations CurModemOperations;


        /// <summary>
        /// Searched in the STATUS reply; the order must match ModemNetStatus.
        /// </summary>
        public static string[] ModemNetStatusAns = { "NOMIC", "STOP" };
        /// <summary>
        /// Reply prefixes, tried in this order by CommonCmdParcer; the first one found wins. "NO
        /// ANS" comes before "ANS ", so a "NO ANS" line is reported as NO_ANS and not as ANS.
        /// </summary>
        public static string[] Answers = 
        { 
            "OK\r\n", "OK ", "ERR ", "PARA ", "TOTAL ", "NO ANS", "ANS ", "BC END\r\n"
        };
        /// <summary>
        /// The Val of DATA_RATE, SERIAL_RATE and IO_DELAY indexes these arrays. The matching ...N
        /// constants are their lengths and are checked by assertions in ExecuteCmds.
        /// </summary>
        public static string[] DataRates = { "1200", "2400", "4800", "9600", "19200", "38400", "57600" };
        public static string[] SerialRates = { "9600", "19200", "38400", "57600", "115200" };
        public static string[] IOdelays = { "05", "10", "15", "20", "25", "30", "35", "40" };
        /// <summary>
        /// Display labels. ExecuteSetLowPower sends the numeric Val, not these strings.
        /// </summary>
        public static string[] PowerVals = { "0  (высокая)", "1  (средняя)", "2  (низкая)", "3  (самая низкая)" };
        public const byte DataRatesN = 7;
        public const byte SerialRatesN = 5;
        public const byte IOdelaysN = 8;
        public const byte PowerValsN = 4;

        /// <summary>
        /// Written through SetStopFl from any thread and polled by the worker inside the read loop;
        /// volatile makes the worker see the change.
        /// </summary>
        private static volatile bool StopFl = false;

        public static void SetStopFl() { StopFl = true; }
        /// <summary>
        /// Reads and clears the flag in one call, so one stop request interrupts one wait. The read
        /// loop calls Main.ThrowStop when it returns true.
        /// </summary>
        private static bool Stop()
        {
            if (!StopFl)
            {
                return false;
            }
            StopFl = false;
            return true;
        }
        //--------------------------------------------------------------------------
        public static void Memmove(ref char[] data, int moveIndex, int len)
        {
            if (moveIndex <= 0 || len <= 0)
            {
                return;
            }

            for (uint i = 0; i < len - moveIndex; ++i)
            {
                data[i] = data[i + moveIndex];
            }
            for (int i = len - moveIndex; i < len; ++i)
            {
                data[i] = '\0';
            }
        }
        /// <summary>
        /// Same shift, but it also shrinks the caller's length by moveIndex; in the example above
        /// len goes from 7 to 4. Parsers use this to drop a line they have consumed.
        /// </summary>
        public static void Memmove(ref char[] data, int moveIndex, ref int len)
        {
            Memmove(ref data, moveIndex, len);
            len -= moveIndex;
        }
        /// <summary>
        /// Sends one command and reads until the reply is complete or the deadline passes. The
        /// command text picks the parser: TST/CMD and REGNODE expect an acknowledgement line and
        /// then a result line, "RDNODE " expects OK and then node records, PATH/VER read until the
        /// line goes quiet, and anything else returns on the first complete line. It returns
        /// DEFAULT only on timeout. On other results ansData holds the payload moved to index 0,
        /// and ansLen holds its length.
        /// </summary>
        private static DeviceAns SendCommandWithouTimeOut(string cmd, ref char[] ansData, ref int ansLen, long timeOut = AtCmdTimeout)
        {
            // These parser variables live outside the read loop, so a reply that arrives in
            // several chunks resumes at the same stage, node count and node id.
            int startIndex = 0;
            int endIndex = 0;
            int stage = 0;
            int nodesCnt = 0;
            string nodesId = "";
            // Set once a PATH or VER reply has been parsed. From then on, a read timeout or an
            // empty read means the reply is over.
            bool pathProc = false;

            // Stale chars must be gone because FindModemAns searches the whole buffer, not only
            // the first ansLen chars.
            NullArrayData(ref ansData, MaxAnsLen);
            cmd += CmdEnd;
            if (DelayFl)
            {
                Thread.Sleep(DelayBetweenCmd);
            }
            EktpoObj.ExecuteCommSendString(cmd);
            ansLen = 0;

            int readLen;
            // The deadline is measured from here. The multi-line branches move it forward whenever
            // they stop to wait for more data.
            long sysTick = Environment.TickCount;

            do
            {
                if (Stop())
                {
                    Main.ThrowStop();
                }
                try
                {
                    // Appends after the chars already received, limited to the space left in the
                    // buffer.
                    readLen = EktpoObj.ExecuteCommGetString(ansData, ansLen, MaxAnsLen - ansLen);
                }
                catch (TimeoutException)
                {
                    if (pathProc)
                    {
                        return DeviceAns.OK;
                    }
                    continue;
                }

                if (readLen == 0)
                {
                    if (pathProc)
                    {
                        return DeviceAns.OK;
                    }
                    continue;
                }
                ansLen += readLen;
                // A total beyond the buffer capacity raises an error through Main.ThrowErr.
                if (ansLen > MaxAnsLen)
                {
                    Main.ThrowErr("Некорректный ответ устройства");
                }

                // Both TST and CMD are matched anywhere in the command text and take this two-step
                // path: an "OK " acknowledgement line, then an "ANS " data line.
                if (cmd.IndexOf(CmdTest) != -1 || cmd.IndexOf(CmdData) != -1)
                {
                    bool waitMore = false;
                    // Stage is only ever 0 or 1 here. The loop is left only through a return or
                    // the waitMore break, and a break inside the switch leaves only the switch.
                    while (stage <= 3)
                    {
                        int parcedLen;
                        DeviceAns ans;

                        switch (stage)
                        {
                            // Stage 0 parses a copy of the length. CommonCmdParcer shifts only the
                            // first line and shrinks the copy, so ansLen still covers the whole
                            // buffer when the first line is dropped. Example: "OK 5\r\nANS 00
                            // 01\r\n" becomes "5\0\0\0\r\nANS 00 01\r\n", and dropping endIndex 4
                            // plus 2 chars leaves "ANS 00 01\r\n".
                            case 0:
                                parcedLen = ansLen;
                                ans = CommonCmdParcer(ref startIndex, ref endIndex, ref ansData, ref parcedLen);
                                if (ans == DeviceAns.NOT_FIND)
                                {
                                    waitMore = true;
                                    break;
                                }
                                if (ans != DeviceAns.OK_PAR)
                                {
                                    // Any answer other than "OK ", such as ERR, is returned with
                                    // its payload length so the caller can decode it.
                                    ansLen = parcedLen;
                                    return ans;
                                }
                                Memmove(ref ansData, endIndex + CmdEnd.Length, ref ansLen);
                                timeOut = TstAnsTimeout;
                                stage++;
                                if (ansLen != 0)
                                {
                                    // The acknowledgement and the data line can arrive in the same
                                    // chunk, so any remaining chars are parsed at once instead of
                                    // waiting for another read.
                                    goto case 1;
                                }
                                else
                                {
                                    waitMore = true;
                                    break;
                                }
                            // On "ANS " the payload after the prefix, for example "00 01" with
                            // length 5, stays at index 0 and DONE_ALL is returned. A "NO ANS" line
                            // is returned as NO_ANS.
                            case 1:
                                ans = CommonCmdParcer(ref startIndex, ref endIndex, ref ansData, ref ansLen);
                                if (ans == DeviceAns.NOT_FIND)
                                {
                                    waitMore = true;
                                    break;
                                }
                                if (ans != DeviceAns.ANS)
                                {
                                    return ans;
                                }
                                return DeviceAns.DONE_ALL;
                        }
                        if (waitMore)
                        {
                            break;
                        }
                    }
                    if (waitMore)
                    {
                        // Incomplete data resets the deadline, so the timeout counts from the last
                        // chunk that arrived and not from the send.
                        sysTick = Environment.TickCount;
                    }
                }
                else if (cmd.IndexOf(CmdRdNode + " ") != -1)
                {
                    bool waitMore = false;
                    while (stage <= 1)
                    {
                        DeviceAns ans;
                        switch (stage)
                        {
                            // The page must start with a bare "OK\r\n". That answer moves nothing,
                            // and endIndex plus CR LF, 4 chars, removes it.
                            case 0:
                                ans = CommonCmdParcer(ref startIndex, ref endIndex, ref ansData, ref ansLen);
                                if (ans == DeviceAns.NOT_FIND)
                                {
                                    waitMore = true;
                                    break;
                                }
                                if (ans != DeviceAns.OK)
                                {
                                    return ans;
                                }
                                Memmove(ref ansData, endIndex + CmdEnd.Length, ref ansLen);
                                if (ansLen == 0)
                                {
                                    waitMore = true;
                                }
                                stage++;
                                break;
                            case 1:
                                // Each complete line is one node record. A line containing the
                                // terminator record ends the page.
                                while (nodesCnt <= MaxNodesRequest)
                                {
                                    int end = ComFunc.IndexOf(ansData, ansLen, CmdEnd);
                                    if (end == -1)
                                    {
                                        waitMore = true;
                                        break;
                                    }
                                    if (end < ReadNodesElementSize)
                                    {
                                        Main.ThrowErr("Некорректный ответ устройства");
                                    }
                                    // The search is limited to the current line, so a terminator
                                    // in a later, not yet processed line is not seen early.
                                    int listEnd = ComFunc.IndexOf(ansData, end, ReadNodesEnd);
                                    if (listEnd != -1)
                                    {
                                        // The list is complete if the page held fewer than
                                        // MaxNodesRequest records, or only the one record already
                                        // known from the last page. For a page size of 10, three
                                        // records give DONE_ALL and ten records give DONE_PART,
                                        // after which the last id is saved for the next request.
                                        if (nodesCnt < MaxNodesRequest || nodesCnt == 1 && LastReadNodeId == nodesId)
                                        {
                                            return DeviceAns.DONE_ALL;
                                        }
                                        else
                                        {
                                            LastReadNodeId = nodesId;
                                            return DeviceAns.DONE_PART;
                                        }
                                    }
                                    // A record that would exceed the requested page size is an
                                    // error.
                                    if (nodesCnt == MaxNodesRequest)
                                    {
                                        Main.ThrowErr("Некорректный ответ устройства");
                                    }
                                    nodesId = new string(ansData, 2, AddrMaxSymbols);
                                    // A record repeating the id that ended the previous page is
                                    // counted but not passed to the views again.
                                    if (nodesId != LastReadNodeId)
                                    {
                                        // NET_TABLE's SetVisual decides whether the record goes to
                                        // the modem form or to the network table. The table also
                                        // receives the BASE833 id and password values.
                                        if (CurModemOperations.Operations[(byte)ModemOpsIndex.NET_TABLE].SetVisual == SetDataVisual.ModemForm)
                                        {
                                            ucModemNet.SetNewNodeData(ansData);
                                        }
                                        if (CurModemOperations.Operations[(byte)ModemOpsIndex.NET_TABLE].SetVisual == SetDataVisual.NetTable)
                                        {
                                            ucNetTable.ServiceCE831obj.SetNewNodeData(ansData,
                                                CurModemOperations.Operations[(byte)ModemOpsIndex.BASE833_ID].StrVal,
                                                CurModemOperations.Operations[(byte)ModemOpsIndex.BASE833_7X_PASSWD].StrVal);
                                        }
                                    }
                                    Memmove(ref ansData, CmdEnd.Length + ReadNodesElementSize, ref ansLen);
                                    nodesCnt++;
                                }
                                if (nodesCnt > MaxNodesRequest)
                                {
                                    Main.ThrowErr("Некорректный ответ устройства");
                                }
                                break;
                        }
                        if (waitMore)
                        {
                            break;
                        }
                    }
                    if (waitMore)
                    {
                        sysTick = Environment.TickCount;
                    }
                }
                else if (cmd.IndexOf(CmdRegnode + " ") != -1)
                {
                    bool waitMore = false;
                    while (stage <= 3)
                    {
                        int parcedLen;
                        DeviceAns ans;
                        switch (stage)
                        {
                            case 0:
                                parcedLen = ansLen;
                                ans = CommonCmdParcer(ref startIndex, ref endIndex, ref ansData, ref parcedLen);
                                if (ans == DeviceAns.NOT_FIND)
                                {
                                    waitMore = true;
                                    break;
                                }
                                if (ans != DeviceAns.OK_PAR)
                                {
                                    ansLen = parcedLen;
                                    return ans;
                                }
                                Memmove(ref ansData, endIndex + CmdEnd.Length, ref ansLen);
                                timeOut = TstAnsTimeout;
                                stage++;
                                if (ansLen != 0)
                                {
                                    goto case 1;
                                }
                                waitMore = true;
                                break;
                            case 1:
                                ans = CommonCmdParcer(ref startIndex, ref endIndex, ref ansData, ref ansLen);
                                if (ans == DeviceAns.NOT_FIND)
                                {
                                    waitMore = true;
                                    break;
                                }
                                // Any other complete line, such as NO ANS or ERR, is returned for
                                // the caller to check.
                                if (ans != DeviceAns.BC_END)
                                {
                                    return ans;
                                }
                                return DeviceAns.BC_END;
                        }
                        if (waitMore)
                        {
                            break;
                        }
                    }
                    if (waitMore)
                    {
                        sysTick = Environment.TickCount;
                    }
                }
                else if (cmd.IndexOf("PATH ") != -1 || cmd.IndexOf(CmdVer) != -1)
                {
                    pathProc = true;
                    DeviceAns ansDef = CommonCmdParcer(ref startIndex, ref endIndex, ref ansData, ref ansLen);
                    if (ansDef == DeviceAns.ERR || ansDef == DeviceAns.NO_ANS)
                    {
                        return ansDef;
                    } 
                }
                else
                {
                    DeviceAns ansDef = CommonCmdParcer(ref startIndex, ref endIndex, ref ansData, ref ansLen);
                    if (ansDef != DeviceAns.NOT_FIND)
                    {
                        return ansDef;
                    }
                }
            }
            while (sysTick + timeOut + fMain.Settings.WaitAnswerAddTimeOut > Environment.TickCount);
            return DeviceAns.DEFAULT;
        }

        /// <summary>
        /// Needs a complete line: it returns NOT_FIND when no CR LF has arrived. It tries each
        /// Answers prefix in DeviceAns order. When a payload follows the prefix on the line, the
        /// payload is moved to index 0 and ansLen is set to its length; for example "ERR 2\r\n"
        /// becomes "2" with ansLen 1. Prefixes ending in CR LF, or an empty payload, leave the
        /// buffer and ansLen unchanged. No match gives UNKNOWN.
        /// </summary>
        private static DeviceAns CommonCmdParcer(ref int startIndex, ref int endIndex, ref char[] ansData, ref int ansLen)
        {
            endIndex = ComFunc.IndexOf(ansData, ansLen, CmdEnd);
            if (endIndex == -1)
            {
                return DeviceAns.NOT_FIND;
            }
            for (DeviceAns j = DeviceAns.OK; j < DeviceAns.MODEM_ANS_N; j++)
            {
                startIndex = ComFunc.IndexOf(ansData, ansLen, Answers[(byte)j]);
                if (startIndex != -1)
                {
                    startIndex += Answers[(byte)j].Length;
                    // For "OK\r\n", startIndex lands past the CR, so this test fails and nothing
                    // is moved.
                    if (endIndex > startIndex)
                    {
                        ansLen = endIndex;
                        Memmove(ref ansData, startIndex, ref ansLen);
                    }
                    return j;
                }
            }
            return DeviceAns.UNKNOWN;
        }

        /// <summary>
        /// DelayFl is set and progress is advanced even when no reply came. A DEFAULT (timeout)
        /// result raises an error; the return after it only satisfies the compiler.
        /// </summary>
        private static DeviceAns SendCommandCheckTimeOut(string cmd, ref char[] ansData, ref int ansLen, long timeOut = AtCmdTimeout)
        {
            DeviceAns ans = SendCommandWithouTimeOut(cmd, ref ansData, ref ansLen, timeOut);
            DelayFl = true;
            if (ProgressUpdateFl)
            {
                fMain.SetExecutionProgress();
            }
            if (ans != DeviceAns.DEFAULT)
            {
                return ans;
            }
            Main.ThrowErr("Устройство не отвечает. Истёк тайм-аут ожидания ответа устройства");
            return DeviceAns.DEFAULT;
        }

        /// <summary>
        /// Returns quietly only on the expected answer. Any other answer goes to ErrAnalizing,
        /// where every branch ends in Main.ThrowErr or a rethrow.
        /// </summary>
        private static void SendAtCommand(string cmd, DeviceAns corrAns, ref char[] ansData, ref int ansLen, long timeOut = AtCmdTimeout)
        {
            DeviceAns ans = SendCommandCheckTimeOut(cmd, ref ansData, ref ansLen, timeOut);
            if (ans == corrAns)
            {
                return;
            }
            ErrAnalizing(ans, ref ansData, ref ansLen);
        }
        /// <summary>
        /// Only ERR is decoded here. Every other answer, for example NO_ANS or DONE_ALL, is handed
        /// back through ans for the caller to judge.
        /// </summary>
        private static void SendCommAndCheckErr(string cmd, ref DeviceAns ans, ref char[] ansData, ref int ansLen, long timeOut = AtCmdTimeout)
        {
            ans = SendCommandCheckTimeOut(cmd, ref ansData, ref ansLen, timeOut);
            if (ans != DeviceAns.ERR)
            {
                return;
            }
            ErrAnalizing(ans, ref ansData, ref ansLen);
        }

        /// <summary>
        /// The payload after "ERR " must be exactly one char and is converted to a ModemErr code;
        /// for example "ERR 3" reports that the module id was not found. A non-ERR answer, a longer
        /// code or an unknown code gives a generic error.
        /// </summary>
        private static void ErrAnalizing(DeviceAns ans, ref char[] ansData, ref int ansLen)
        {
            if (ans != DeviceAns.ERR)
            {
                Main.ThrowErr("Некорректный ответ устройства");
            }
            if (ansLen != 1)
            {
                Main.ThrowErr("Устройство вернуло неизвестное или некорретное описание ошибки");
            }
            try
            {
                switch (Convert.ToByte(new string(ansData, 0, ansLen)))
                {
                    case (byte)ModemErr.UNKNOWN_CMD:
                        Main.ThrowErr("В процессе обмена с устройством возникла ошибка." +
                                        "\rОписание ошибки, которое вренуло устройство:"+
                                        "\r\rНеизвестная или некорректная команда");
                        break;
                    case (byte)ModemErr.NETWORK_BUSY:
                        Main.ThrowErr("В процессе обмена с устройством возникла ошибка." +
                                    "\rОписание ошибки, которое вренуло устройство:" +
                                    "\r\rСеть занята");
                        break;
                    case (byte)ModemErr.ID_NOT_EXIST:
                        Main.ThrowErr("В процессе обмена с устройством возникла ошибка." +
                                    "\rОписание ошибки, которое вренуло устройство:" +
                                    "\r\rМодуль с указанным ID не обнаружен устройством");
                        break;
                    default:
                        Main.ThrowErr("Устройство вернуло неизвестное или некорретное описание ошибки");
                        break;
                }
            }
            catch(Exception exep)
            {
                if (exep.Source == "_APPLICATION CONTROL EXCEPTION_")
                {
                    throw exep;
                }
                Main.ThrowErr("Устройство вернуло неизвестное или некорретное описание ошибки");
            }
        }

        /// <summary>
        /// Joins command and parameter with one space; for example MRATE with DataRates[3] is sent
        /// as "MRATE 9600" plus CR LF.
        /// </summary>
        private static void SendAtParCommand(string cmd, DeviceAns corrAns, string cmdPar, ref char[] ansData, ref int ansLen)
        {
            cmd += CstrParsSeparator;
            cmd += cmdPar;
            SendAtCommand(cmd, corrAns, ref ansData, ref ansLen);
        }
        /// <summary>
        /// Returns as soon as the thread starts. Completion is reported from the worker through
        /// Main.ApplCallBack, or Main.ApplExceptionProc on failure. The progress bar is sized to
        /// the number of enabled operations unless the caller supplies a count.
        /// </summary>
        public static void ExecuteModemCmd(int progressStepsN = -1)
        {
            fMain.rfMain.DisableVisual();

            if (progressStepsN == -1)
            {
                progressStepsN = GetOpsToExecute(fMain.ModemOps);
            }

            fMain.rfMain.PrBar_MakeInterval(progressStepsN);

            ThreadModemCmd = new Thread(ExecuteCmds_Proc);
            ThreadModemCmd.Start();
        }

        /// <summary>
        /// The thread argument is not used. The worker runs on fMain.ModemOps by reference, so
        /// results land in that shared table. An abort from CheckThreads ends the worker without
        /// any callback.
        /// </summary>
        public static void ExecuteCmds_Proc(object ops)
        {
            try
            {
                EktpoObj.OpenCommChan();
                ExecuteCmds(ref fMain.ModemOps);
                Main.ApplCallBack();
            }
            catch (ThreadAbortException)
            {
                return;
            }
            catch (Exception exep)
            {
                Main.ApplExceptionProc(exep);
            }
            finally
            {
                ThreadModemCmd = null;
                // Restores per-command progress in case ExecutePnp turned it off before failing.
                ProgressUpdateFl = true;
            }
        }
        /// <summary>
        /// Runs every enabled operation in this fixed order on one answer buffer. The first
        /// operation that fails raises an error and skips all the rest. Reads store their results
        /// back into ops.
        /// </summary>
        private static void ExecuteCmds(ref ModemOperations ops)
        {
            char[] ansData = new char[MaxAnsLen];
            int ansLen = 0;
            DelayFl = false;
            CurModemOperations = ops;
            // The network table view is cleared only after the device has acknowledged DELNET.
            if (ops.Operations[(byte)ModemOpsIndex.DELNET].ExecuteFl)
            {
                SendAtCommand(CmdDelnet, DeviceAns.OK, ref ansData, ref ansLen);
                ucNetTable.ServiceCE831obj.DataTableClear(ops);
            }
            if (ops.Operations[(byte)ModemOpsIndex.MTNET].ExecuteFl)
            {
                SendAtCommand(CmdMtnet, DeviceAns.OK, ref ansData, ref ansLen);
            }
            if (ops.Operations[(byte)ModemOpsIndex.STOPMT].ExecuteFl)
            {
                SendAtCommand(CmdStopmt, DeviceAns.OK, ref ansData, ref ansLen);
            }
            if (ops.Operations[(byte)ModemOpsIndex.STATUS].ExecuteFl)
            {
                // The reply must be "OK <text>". FindModemAns then looks for NOMIC or STOP, and
                // the index found is stored in Val.
                SendAtCommand(CmdRdStatus, DeviceAns.OK_PAR, ref ansData, ref ansLen);
                byte ans = FindModemAns(ansData, ModemNetStatusAns, (byte)ModemNetStatus.N);
                if(ans == (byte)ModemNetStatus.N)
                {
                    Main.ThrowErr("Некорректный ответ устройства");
                }
                ops.Operations[(byte)ModemOpsIndex.STATUS].Val = ans;
            }
            if (ops.Operations[(byte)ModemOpsIndex.DATA_RATE].ExecuteFl)
            {
                // Val indexes DataRates; the assertion checks the range before the array lookup.
                VisualShurp.VisLib.Assert(ops.Operations[(byte)ModemOpsIndex.DATA_RATE].Val < DataRatesN);
                SendAtParCommand(CmdWrDataRate, DeviceAns.OK, DataRates[ops.Operations[(byte)ModemOpsIndex.DATA_RATE].Val], ref ansData, ref ansLen);
            }
            if (ops.Operations[(byte)ModemOpsIndex.SERIAL_RATE].ExecuteFl)
            {
                VisualShurp.VisLib.Assert(ops.Operations[(byte)ModemOpsIndex.SERIAL_RATE].Val < SerialRatesN);
                SendAtParCommand(CmdWrSerialRate, DeviceAns.OK, SerialRates[ops.Operations[(byte)ModemOpsIndex.SERIAL_RATE].Val], ref ansData, ref ansLen);
            }
            if (ops.Operations[(byte)ModemOpsIndex.IO_DELAY].ExecuteFl)
            {
                VisualShurp.VisLib.Assert(ops.Operations[(byte)ModemOpsIndex.IO_DELAY].Val < IOdelaysN);
                SendAtParCommand(CmdWrIOdelay, DeviceAns.OK, IOdelays[ops.Operations[(byte)ModemOpsIndex.IO_DELAY].Val], ref ansData, ref ansLen);
            }

            // FREQ and NET_ID share the read-or-write helper, chosen by each operation's OperType.
            ExecuteReadWriteOp(ref ops, ModemOpsIndex.FREQ, CmdRdFreq, CmdWrFreq, ref ansData, ref ansLen);
            ExecuteReadWriteOp(ref ops, ModemOpsIndex.NET_ID, CmdRdNetId, CmdWrNetId, ref ansData, ref ansLen);
            if (ops.Operations[(byte)ModemOpsIndex.NET_TABLE].ExecuteFl)
            {
                // The table is emptied first so the freshly read node list replaces the old one.
                ucNetTable.ServiceCE831obj.DataTableClear(ops);
                ReadNetNodes(ref ops);
            }
            if (ops.Operations[(byte)ModemOpsIndex.TEST].ExecuteFl)
            {
                // The modem form tests a single id from StrVal. The network table tests every id
                // in StrList and records a result per node.
                if (ops.Operations[(byte)ModemOpsIndex.TEST].SetVisual == SetDataVisual.ModemForm)
                {
                    ExecuteTest(ref ops, ops.Operations[(byte)ModemOpsIndex.TEST].StrVal);
                }
                else if (ops.Operations[(byte)ModemOpsIndex.TEST].SetVisual == SetDataVisual.NetTable)
                {
                    ExecuteTest(ref ops);
                }
            }
            if (ops.Operations[(byte)ModemOpsIndex.SET_LOW_POWER].ExecuteFl)
            {
                ExecuteSetLowPower(ref ops);
            }
            if (ops.Operations[(byte)ModemOpsIndex.REGNODE].ExecuteFl)
            {
                ExecuteRegnode(ref ops);
            }
            if (ops.Operations[(byte)ModemOpsIndex.PATH].ExecuteFl)
            {
                if (ops.Operations[(byte)ModemOpsIndex.PATH].SetVisual == SetDataVisual.ModemForm)
                {
                    // On the modem form, the route text is written back into StrVal for display.
                    string path = ExecutePath(ref ops, ops.Operations[(byte)ModemOpsIndex.PATH].StrVal);
                    ops.Operations[(byte)ModemOpsIndex.PATH].StrVal = path;
                }
                else if (ops.Operations[(byte)ModemOpsIndex.PATH].SetVisual == SetDataVisual.NetTable)
                {
                    ExecutePath(ref ops);
                }
            }
            if (ops.Operations[(byte)ModemOpsIndex.VER].ExecuteFl)
            {
                ReadVer(ref ops);
            }
            if (ops.Operations[(byte)ModemOpsIndex.PNP_OP].ExecuteFl)
            {
                ExecutePnp(ops.Operations[(byte)ModemOpsIndex.PNP_OP].PnpPars);
            }
        }

        /// <summary>
        /// Probes every network-table node with the configured meter protocols in order. The first
        /// protocol whose exchange completes is recorded for that node. Errors listed in
        /// MeterExchangeExceptionProc move on to the next protocol; any other exception ends the
        /// whole run. Progress steps once per node, not once per command.
        /// </summary>
        private static void ExecutePnp(PnpExecuteParams pnpPars)
        {
            List<string> addrList = ucNetTable.ServiceCE831obj.GetMeterList();

            if (addrList.Count == 0)
            {
                Main.ThrowErr("Невозможно выполнить Plug And Play, т. к. отсутствуют узлы сети.");
            }

            string errMessage;
            ProgressUpdateFl = false;
            fMain.rfMain.PrBar_MakeInterval(addrList.Count);
            errMessage = "";
            for (int i = 0; i < addrList.Count; i++)
            {
                int j;
                bool meterCon = false;
                for (j = 0; j < pnpPars.Protocols.Count; j++)
                {
                    MeterData meterDataS = new MeterData(); //Чтобы OPENED не перезаписал тип счётчика
                    MeterData meterData = new MeterData();
                    errMessage = "";
                    // Open session supplies the meter type and set rate supplies the address; each
                    // is copied into meterDataS as it arrives.
                    if (pnpPars.Protocols[j] == PNP_METERS_PROTOCOLS.MAK)
                    {
                        try
                        {
                            SendMeterData(pnpPars.Protocols[j], COMMAND.OPEN_SESSION, addrList[i], ref meterData);
                            meterDataS.TypeDesc = meterData.TypeDesc;
                            SendMeterData(pnpPars.Protocols[j], COMMAND.SET_RATE, addrList[i], ref meterData);
                            meterDataS.Addr = meterData.Addr;
                        }
                        catch (Exception exep)
                        {
                            MeterExchangeExceptionProc(exep, ref errMessage);
                            continue;
                        }
                    }
                    // The address is read only when requested. A type read that fails with the
                    // meter's "incorrect answer" text falls back to MeterTypeNames[0] instead of
                    // rejecting the protocol.
                    if (pnpPars.Protocols[j] == PNP_METERS_PROTOCOLS.DLP)
                    {
                        try
                        {
                            if (pnpPars.ReadMeterAddress)
                            {
                                SendMeterData(pnpPars.Protocols[j], COMMAND.READ_METER_ADDRESS, addrList[i], ref meterData);
                                meterDataS.Addr = meterData.Addr;
                            }
                            try
                            {
                                SendMeterData(pnpPars.Protocols[j], COMMAND.READ_METER_TYPE, addrList[i], ref meterData);
                                meterDataS.TypeDesc = meterData.TypeDesc;
                            }
                            catch (Exception exep)
                            {
                                if (exep.Message == "Некорректный ответ от счётчика")
                                {
                                    meterData.TypeDesc = Cstr.MeterTypeNames[0].RusName;
                                    meterDataS.TypeDesc = meterData.TypeDesc;
                                }
                                else
                                {
                                    throw exep;
                                }
                            }
                        }
                        catch (Exception exep)
                        {
                            MeterExchangeExceptionProc(exep, ref errMessage);
                            continue;
                        }
                    }
                    try 
                    {
                        // The factory number is always requested, so it acts as the final
                        // connectivity check. It is stored only when ReadMeterFacNum is set.
                        SendMeterData(pnpPars.Protocols[j], COMMAND.READ_FACTORY_NUM, addrList[i], ref meterData);
                        if (pnpPars.ReadMeterFacNum)
                        {
                            meterDataS.FacNumber = meterData.FacNumber;
                        }
                    }
                    catch (Exception exep)
                    {
                        MeterExchangeExceptionProc(exep, ref errMessage);
                        continue;
                    }
                    // On success, the protocol, data and "OK" are stored and break stops trying
                    // further protocols for this node.
                    if (j < pnpPars.Protocols.Count)
                    {
                        meterCon = true;
                        meterDataS.meterProt = pnpPars.Protocols[j];
                        ucNetTable.ServiceCE831obj.SetNetNodeMeterData(meterDataS, addrList[i]);
                        ucNetTable.ServiceCE831obj.SetCommunicationTestResult(addrList[i], "OK");
                        break;
                    }
                }
                // When no protocol succeeded, the last recorded error text is shown, or "-" when
                // no protocol produced one, for example with an empty protocol list.
                if (!meterCon)
                {
                    if (errMessage != "")
                    {
                        ucNetTable.ServiceCE831obj.SetCommunicationTestResult(addrList[i], errMessage);
                    }
                    else
                    {
                        ucNetTable.ServiceCE831obj.SetCommunicationTestResult(addrList[i], "-");
                    }
                }

                fMain.SetExecutionProgress();
            }
        }
        /// <summary>
        /// The protocol object builds the request packet; ansLen first carries the packet length.
        /// The packet is sent hex-encoded as "CMD &lt;addr&gt; 180 &lt;hex&gt;", and a DONE_ALL
        /// reply is required. The reply payload is decoded back to bytes and parsed into meterData
        /// by the same protocol object.
        /// </summary>
        private static void SendMeterData(PNP_METERS_PROTOCOLS meterProtocol, COMMAND meterCommand, string meterAddr, ref MeterData meterData)
        {
            char[] ansData = new char[Device.MaxAnsLen];
            int ansLen = 0;
            DeviceAns ans = DeviceAns.UNKNOWN;
            byte[] data = new byte[255];
            CE208 ce208 = null;
            Mak mak = null;
            switch (meterProtocol)
            {
                case PNP_METERS_PROTOCOLS.DLP:
                   ce208 = new CE208(meterAddr);
                    ce208.GetPack(meterCommand, ref data, ref ansLen);
                    break;
                case PNP_METERS_PROTOCOLS.MAK:
                    mak = new Mak(meterAddr);
                    mak.GetPack(meterCommand, ref data, ref ansLen);
                    break;
            }
            string strData = FormMeterDataPack(data, ansLen);
            // For packet bytes 0x0A and 0xFF the parameter part is "0A FF".
            SendCommAndCheckErr(CmdData + CstrParsSeparator + meterAddr + CstrParsSeparator + Device.PackLenMax + CstrParsSeparator + strData,
                ref ans, ref ansData, ref ansLen);
            if (ans == DeviceAns.NO_ANS)
            {
                Main.ThrowErr("Нет ответа от конечного устройства");
            }
            if (ans != DeviceAns.DONE_ALL)
            {
                Main.ThrowErr("Некорректный ответ устройства");
            }
            byte[] outputData = new byte[MaxAnsLen];
            int outputDataLen = 0;
            if (!ModemDataParcer(ansData, ansLen, ref outputData, ref outputDataLen))
            {
                Main.ThrowErr("Поступили некорректные данные при обмене с удалённым устройством.");
            }
            switch (meterProtocol)
            {
                case PNP_METERS_PROTOCOLS.DLP:
                    ce208.InPacketPrc(outputData, outputDataLen, ref meterData);
                    break;
                case PNP_METERS_PROTOCOLS.MAK:
                    mak.InPacketPrc(outputData, outputDataLen, ref meterData);
                    break;
            }
        }
        /// <summary>
        /// Writes each byte as two uppercase hex digits separated by single spaces, with no
        /// trailing space; for example bytes 5 and 171 give "05 AB".
        /// </summary>
        private static string FormMeterDataPack(byte[] meterCmd, int packLen)
        {
            string ret = "";
            string nPart = "";
            for (int i = 0; i < packLen; i++)
            {
                nPart = Convert.ToString(meterCmd[i], 16);
                if (nPart.Length == 1)
                {
                    // Convert.ToString gives one digit for values below 16, so a "0" is prepended
                    // to keep two digits per byte.
                    ret += 0;
                }
                CheckRegister(ref nPart);
                ret += nPart;
                if (i + 1 < packLen)
                {
                    ret += " ";
                }
            }
            return ret;
        }
        /// <summary>
        /// Never returns false: a listed, recoverable message is stored in errMessage and true is
        /// returned, while any other exception is rethrown to end the run.
        /// </summary>
        private static bool MeterExchangeExceptionProc(Exception ex, ref string errMessage)
        {
            switch (ex.Message)
            {
                case "Нет ответа от конечного устройства":
                case "В процессе обмена с устройством возникла ошибка." +
                                        "\rОписание ошибки, которое вренуло устройство:" +
                                        "\r\rМодуль с указанным ID не обнаружен устройством":
                case "Некорректный ответ устройства":
                case "Поступили некорректные данные при обмене с удалённым устройством.":
                case "Некорректный ответ от счётчика":
                case "МЭК-счётчик вернул NACK.":
                case "Неизвестный(неподдерживаемый) тип МЭК-счётчика.":
                case "В ответе счётчика обнаружена ошибка при проверке бита чётности.":
                case "Не удалось определить тип/версию MЭК-счётчика. Некорректный ответ счётчика.":
                case "Некорректный ответ МЭК-счётчика при чтении заводского номера.":
                case "Некорректный ответ МЭК-счётчика при установке скорости обмена.":
                    errMessage = ex.Message;
                    return true;
            }
            throw ex;
        }
        private static void CheckRegister(ref string symbol)
        {
            symbol = symbol.ToUpper();
        }
        /// <summary>
        /// A bare RDNODE must answer "TOTAL n" with digits only, and n is stored in TotalNodesN.
        /// With n &gt; 0, pages of MaxNodesRequest records are requested starting from
        /// LastReadNodeId until the parser reports DONE_ALL. Records are pushed to the views by the
        /// parser as they arrive.
        /// </summary>
        private static void ReadNetNodes(ref ModemOperations ops)
        {
            char[] ansData = new char[MaxAnsLen];
            int ansLen = 0;
            DeviceAns ans = DeviceAns.UNKNOWN;

            TotalNodesN = -1;
            SendAtCommand(CmdRdNode, DeviceAns.TOTAL_NODES, ref ansData, ref ansLen);
            if (!ArrayChekOnlyNum(ansData, ansLen))
            {
                Main.ThrowErr("Некорректный ответ устройства");
            }
            uint nodesN = Convert.ToUInt32(new string(ansData, 0, ansLen));
            TotalNodesN = (int)nodesN;
            if (nodesN == 0)
            {
                return;
            }

            LastReadNodeId = "0";
            // Page size comes from the NET_TABLE operation's Val and is shared with the parser
            // through the static field.
            MaxNodesRequest = ops.Operations[(byte)ModemOpsIndex.NET_TABLE].Val;
            while(true)
            {
                SendCommAndCheckErr(CmdRdNode + CstrParsSeparator + LastReadNodeId + CstrParsSeparator + MaxNodesRequest.ToString(),
                    ref ans, ref ansData, ref ansLen);
                if (ans == DeviceAns.DONE_ALL)
                {
                    return;
                }
                if (ans != DeviceAns.DONE_PART)
                {
                    Main.ThrowErr("Некорректный ответ устройства");
                }
            }
        }
        /// <summary>
        /// Tests each listed id. Recognised failures are written as that node's result and the loop
        /// goes on; the network-busy and id-not-found texts are shortened. Any other exception
        /// marks the node "-" and is rethrown, stopping the run.
        /// </summary>
        private static void ExecuteTest(ref ModemOperations ops)
        {
            List<string> addrList = ops.Operations[(byte)ModemOpsIndex.TEST].StrList;
            string errMessage;

            for (int i = 0; i < addrList.Count; i++)
            {
                try
                {
                    ExecuteTest(ref ops, addrList[i]);
                }
                catch (Exception exep)
                {
                    switch (exep.Message)
                    {
                        case "Нет ответа от конечного устройства":
                        case "Некорректный ответ устройства":
                        case "Поступили некорректные данные при тестировании связи с узлом":
                            errMessage = exep.Message;
                            break;
                        case "В процессе обмена с устройством возникла ошибка." +
                                        "\rОписание ошибки, которое вренуло устройство:" +
                                        "\r\rСеть занята":
                            errMessage = "Сеть занята.";
                            break;
                        case "В процессе обмена с устройством возникла ошибка." +
                                    "\rОписание ошибки, которое вренуло устройство:" +
                                    "\r\rМодуль с указанным ID не обнаружен устройством":
                            errMessage = "Модуль с указанным ID не обнаружен устройством.";
                            break;
                        default:
                            ucNetTable.ServiceCE831obj.SetCommunicationTestResult(addrList[i], "-");
                            throw exep;
                    }
                    ucNetTable.ServiceCE831obj.SetCommunicationTestResult(addrList[i], errMessage);
                    continue;
                }
                ucNetTable.ServiceCE831obj.SetCommunicationTestResult(addrList[i], "OK");
            }
        }
        /// <summary>
        /// Sends "TST &lt;id&gt; &lt;count&gt;", where StrVal1 is the byte count requested. The
        /// reply must be ANS data that decodes to exactly that many bytes counting up from 0; for
        /// count 3, "00 01 02" passes and "00 02 01" fails. It returns early when TEST is not
        /// enabled.
        /// </summary>
        private static void ExecuteTest(ref ModemOperations ops, string moduleId)
        {
            if (!ops.Operations[(byte)ModemOpsIndex.TEST].ExecuteFl)
            {
                return;
            }

            char[] ansData = new char[MaxAnsLen];
            int ansLen = 0;
            DeviceAns ans = DeviceAns.UNKNOWN;

            SendCommAndCheckErr(CmdTest + CstrParsSeparator + moduleId + 
                CstrParsSeparator + ops.Operations[(byte)ModemOpsIndex.TEST].StrVal1, ref ans, ref ansData, ref ansLen);
            if (ans == DeviceAns.NO_ANS)
            {
                Main.ThrowErr("Нет ответа от конечного устройства");
            }
            if (ans != DeviceAns.DONE_ALL)
            {
                Main.ThrowErr("Некорректный ответ устройства");
            }

            byte[] outputData = new byte[MaxAnsLen];
            int outputDataLen = 0;
            if (!ModemDataParcer(ansData, ansLen, ref outputData, ref outputDataLen))
            {
                Main.ThrowErr("Поступили некорректные данные при тестировании связи с узлом");
            }

            if (!TestDataCheck(outputData, outputDataLen, Convert.ToByte(ops.Operations[(byte)ModemOpsIndex.TEST].StrVal1)))
            {
                Main.ThrowErr("Поступили некорректные данные при тестировании связи с узлом");
            }
        }
        /// <summary>
        /// Sends "rfpow &lt;Val&gt;" with the numeric value, for example "rfpow 2", and needs a
        /// bare "OK\r\n" reply.
        /// </summary>
        private static void ExecuteSetLowPower(ref ModemOperations ops)
        {
            if (!ops.Operations[(byte)ModemOpsIndex.SET_LOW_POWER].ExecuteFl)
            {
                return;
            }

            char[] ansData = new char[MaxAnsLen];
            int ansLen = 0;
            DeviceAns ans = DeviceAns.UNKNOWN;

            SendCommAndCheckErr(CmdSetLowPower + CstrParsSeparator + ops.Operations[(byte)ModemOpsIndex.SET_LOW_POWER].Val.ToString(), 
                ref ans, ref ansData, ref ansLen);
            if (ans == DeviceAns.NO_ANS)
            {
                Main.ThrowErr("Нет ответа от конечного устройства");
            }
            if (ans != DeviceAns.OK)
            {
                Main.ThrowErr("Некорректный ответ устройства");
            }
        }
        /// <summary>
        /// Registers the ids in Strs in batches of RegnodePackModulesMax, pausing 200 ms between
        /// batches; each batch must end in "BC END". The counter k caps this at 100 batches. For
        /// example, 19 ids give batches of ids 0–7, 8–15 and 16–18, which matches the three
        /// progress steps from GetOpsToExecute.
        /// </summary>
        private static void ExecuteRegnode(ref ModemOperations ops)
        {
            string[] nodes = ops.Operations[(byte)ModemOpsIndex.REGNODE].Strs;
            for (int j = 0, k = 0; k < 100 && j < nodes.Length; k++)
            {
                if (j > 0)
                {
                    Thread.Sleep(200);
                }
                string cmd = CmdRegnode;
                cmd += CstrParsSeparator;

                for (; j < nodes.Length && j < RegnodePackModulesMax * (k + 1); j++)
                {
                    cmd += nodes[j];
                    // A separator goes between ids but not after the last id of a batch.
                    if (j + 1 < nodes.Length && j + 1 < RegnodePackModulesMax * (k + 1))
                    {
                        cmd += CstrParsSeparator;
                    }
                }

                char[] ansData = new char[MaxAnsLen];
                int ansLen = 0;
                DeviceAns ans = DeviceAns.UNKNOWN;

                SendCommAndCheckErr(cmd, ref ans, ref ansData, ref ansLen, RegnodeTimeout);
                if (ans == DeviceAns.NO_ANS)
                {
                    Main.ThrowErr("Нет ответа от конечного устройства");
                }
                if (ans != DeviceAns.BC_END)
                {
                    Main.ThrowErr("Некорректный ответ устройства");
                }
            }
        }
        /// <summary>
        /// Clears the stored routes of the listed nodes first, then queries each one and stores its
        /// route. No per-node catch exists, so one failure ends the run.
        /// </summary>
        private static void ExecutePath(ref ModemOperations ops)
        {
            List<string> list = ops.Operations[(byte)ModemOpsIndex.PATH].StrList;
            ucNetTable.ServiceCE831obj.ClearNodeRoteData(list);
            for (int i = 0; i < list.Count; i++)
            {
                string path = ExecutePath(ref ops, list[i]);
                ucNetTable.ServiceCE831obj.SetNetNodeRote(path, list[i]);
            }
        } 
        /// <summary>
        /// Sends "PATH &lt;node&gt;" and returns the payload text after "OK ". NO ANS and any other
        /// answer raise errors.
        /// </summary>
        private static string ExecutePath(ref ModemOperations ops, string node)
        {
            char[] ansData = new char[MaxAnsLen];
            int ansLen = 0;
            DeviceAns ans = DeviceAns.UNKNOWN;
            
            SendCommAndCheckErr(CmdPath + CstrParsSeparator + node, ref ans, ref ansData, ref ansLen);
            if (ans == DeviceAns.NO_ANS)
            {
                Main.ThrowErr("Нет ответа от конечного устройства");
            }
            if (ans != DeviceAns.OK)
            {
                Main.ThrowErr("Некорректный ответ устройства");
            }

            return new string(ansData, 0, ansLen);
        }

        /// <summary>
        /// The VER reply payload after "OK " is stored as text in the VER operation.
        /// </summary>
        private static void ReadVer(ref ModemOperations ops)
        {
            char[] ansData = new char[MaxAnsLen];
            int ansLen = 0;
            DeviceAns ans = DeviceAns.UNKNOWN;

            SendCommAndCheckErr(CmdVer, ref ans, ref ansData, ref ansLen);
            if (ans == DeviceAns.NO_ANS)
            {
                Main.ThrowErr("Нет ответа от конечного устройства");
            }
            if (ans != DeviceAns.OK)
            {
                Main.ThrowErr("Некорректный ответ устройства");
            }
            ops.Operations[(byte)ModemOpsIndex.VER].StrVal = new string(ansData, 0, ansLen);
        }
        /// <summary>
        /// ansLen is reset even when the operation is skipped. READ needs "OK &lt;digits&gt;" and
        /// stores the digits in StrVal; WRITE sends StrVal as the parameter and needs "OK\r\n". Any
        /// other OperType does nothing.
        /// </summary>
        private static void ExecuteReadWriteOp(ref ModemOperations ops, ModemOpsIndex opsIndex, string readCommand, string writeCommand, ref char[] ansData, ref int ansLen)
        {
            ansLen = 0;
            if (!ops.Operations[(byte)opsIndex].ExecuteFl)
            {
                return;
            }
            if (ops.Operations[(byte)opsIndex].OperType == OPER_TYPE.READ)
            {
                SendAtCommand(readCommand, DeviceAns.OK_PAR, ref ansData, ref ansLen);
                if (!ArrayChekOnlyNum(ansData, ansLen))
                {
                    Main.ThrowErr("Некорректный ответ устройства");
                }
                ops.Operations[(byte)opsIndex].StrVal = new string(ansData, 0, ansLen);
            }
            else if (ops.Operations[(byte)opsIndex].OperType == OPER_TYPE.WRITE)
            {
                SendAtParCommand(writeCommand, DeviceAns.OK, ops.Operations[(byte)opsIndex].StrVal, ref ansData, ref ansLen);
            }
        }
        
        /// <summary>
        /// The thread is not kept in ThreadModemCmd, so CheckThreads cannot abort it.
        /// </summary>
        public static void ExecuteModuleCmd(OPER_TYPE op)
        {
            fMain.rfMain.DisableVisual();
            Thread threadModuleCmd = new Thread(ExecuteModuleCmd_Proc); 
            threadModuleCmd.Start(op);
        }

        /// <summary>
        /// Opens the channel that RD goes through (EktpoObj). Only READ is supported, and the port
        /// is closed on both the success path and the failure path.
        /// </summary>
        public static void ExecuteModuleCmd_Proc(object op)
        {
            try
            {
                EktpoObj.OpenCommChan();
                OPER_TYPE oper = (OPER_TYPE)op;
                if (oper == OPER_TYPE.READ)
                {
                    ReadModulePars(ref ModulePars);
                }
                else
                {
                    Main.ThrowErr("Неизвестная операция для модуля");
                }
                // The port is closed before the callback, so the UI is notified only after the
                // channel is released.
                PortModem.ClosePort();
                Main.ApplCallBack();
            }
            catch (Exception exep)
            {
                PortModem.ClosePortTry();
                Main.ApplExceptionProc(exep);
            }
        }
        /// <summary>
        /// "RD" must answer "PARA &lt;fields&gt;". Each field that ends in a space is cut out:
        /// field 0 goes to Freq, field 1 to NetId and field 3 to Addr, while field 2 and any later
        /// fields are skipped. For payload "a b c d " this gives Freq "a", NetId "b", Addr "d" and
        /// four separators. Fewer than ModuleParsN separators is an error.
        /// </summary>
        private static void ReadModulePars(ref ExecuteModulePars pars)
        {
            char[] ansData = new char[MaxAnsLen];
            int ansLen = 0;
            SendAtCommand(CmdReadSettings, DeviceAns.MODULE_PARA, ref ansData, ref ansLen);
            if (ansLen == 0)
            {
                Main.ThrowErr("Некорректный ответ устройства");
            }
            byte startIndex = 0;
            byte parsCnt = 0;
            for (byte i = 0; i < ansLen; i++)
            {
                if (ansData[i] == ' ')
                {
                    switch (parsCnt)
                    {
                        case 0:
                            pars.Freq = new string(ansData, startIndex, i - startIndex);
                            break;
                        case 1:
                            pars.NetId = new string(ansData, startIndex, i - startIndex);
                            break;
                        case 3:
                            pars.Addr = new string(ansData, startIndex, i - startIndex);
                            break;
                        default: break;
                    }
                    startIndex = (byte)(i + 1);
                    ++parsCnt;
                }
            }
            if (parsCnt < ModuleParsN)
            {
                Main.ThrowErr("Некорректный ответ устройства");
            }

            ucModule.FillModuleData();
        }
        /// <summary>
        /// Searches the whole buffer, not just the reply length, for each candidate in order. It
        /// returns the index of the first one found, or ansN when none is present.
        /// </summary>
        private static byte FindModemAns(char[] ansData, string[] ansList, byte ansN)
        {
            string srtAnsData = new string(ansData);
            for (byte j = 0; j < ansN; j++)
            {
                if (srtAnsData.IndexOf(ansList[j]) != -1)
                {
                    return j;
                }
            }
            return ansN;
        }

        public static void NullArrayData(ref char[] data, int dataLen)
        {
            for (int i = 0; i < dataLen; i++)
            {
                data[i] = '\0';
            }
        }

        /// <summary>
        /// Counts one progress step per enabled operation, except REGNODE, which counts one step
        /// per batch of RegnodePackModulesMax ids, rounded up and at least one. For example, 19 ids
        /// give 19 / 8 = 2 plus 1 for the remainder, 3 steps, and 8 ids give 1.
        /// </summary>
        public static int GetOpsToExecute(ModemOperations ops)
        {
            int progressSteps = 0;
            for (byte i = 0; i < (byte)ModemOpsIndex.N; i++)
            {
                if (ops.Operations[i].ExecuteFl)
                {
                    if (i == (byte)ModemOpsIndex.REGNODE)
                    {
                        int regStrCnt = ops.Operations[(byte)ModemOpsIndex.REGNODE].Strs.Length;
                        if (regStrCnt <= Device.RegnodePackModulesMax)
                        {
                            progressSteps++;
                        }
                        else
                        {
                            progressSteps += regStrCnt / Device.RegnodePackModulesMax;
                            if (regStrCnt % Device.RegnodePackModulesMax > 0)
                            {
                                progressSteps++;
                            }
                        }
                    }
                    else
                    {
                        progressSteps++;
                    }
                }
            }
            return progressSteps;
        }
        /// <summary>
        /// True only when every char of the first dataLen is a decimal digit, which makes a zero
        /// length true.
        /// </summary>
        public static bool ArrayChekOnlyNum(char[] data, int dataLen)
        {
            for (int i = 0; i < dataLen; i++)
            {
                if (data[i] < '0' || data[i] > '9')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Decodes space-separated two-char hex tokens into bytes. A space or the final char
        /// triggers the conversion of the pending token. Example "0A FF": the space converts "0A"
        /// to 10 and the last char converts "FF" to 255, so the output holds two bytes. An empty
        /// input, a token longer than two chars or a space after fewer than two chars returns
        /// false.
        /// </summary>
        private static bool ModemDataParcer(char[] data, int dataLen, ref byte[] outputData, ref int outputDataLen)
        {
            if (dataLen == 0)
            {
                return false;
            }
            string symbPair = "";
            byte strMode = 0;
            outputDataLen = 0;
            for (int j = 0; j < dataLen; j++)
            {
                switch (strMode)
                {
                    case 0:
                        if (data[j] == ' ')
                        {
                            if (symbPair.Length < 2)
                            {
                                return false;
                            }
                            strMode = 1;
                        }
                        else
                        {
                            symbPair += data[j];
                            if (symbPair.Length > 2)
                            {
                                return false;
                            }
                            if (j != dataLen - 1)
                            {
                                break;
                            }
                        }
                        // The final char must flush the pending token, because no space follows
                        // it.
                        goto case 1;
                    case 1:
                        try
                        {
                            outputData[outputDataLen++] = (byte)Device.HexToDec(symbPair.ToCharArray());
                        }
                        catch
                        {
                            return false;
                        }
                        symbPair = "";
                        strMode = 0;
                        break;
                    default: break;
                }
            }
            return true;
        }
        /// <summary>
        /// Passes only when exactly requestLen bytes arrived and byte j equals j for every
        /// position.
        /// </summary>
        private static bool TestDataCheck(byte[] outputData, int outputDataLen, int requestLen)
        {
            if (outputDataLen != requestLen)
            {
                return false;
            }
            for (int j = 0; j < outputDataLen; j++)
            {
                if (outputData[j] != j)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sums the digits from the last char backwards while the place value grows by 16 per
        /// position. Example "AB": B adds 11×1, then A adds 10×16, which gives 171.
        /// </summary>
        private static uint HexToDec(char[] source)
        {
            byte radix = 16;
            uint result = 0;
            uint degreeSystem = 1;
            byte sourceLast = (byte)(source.Length - 1);
            int[] symbVal = new int[source.Length];
            for (int i = sourceLast; i >= 0; i--)
            {
                
               switch (source[i])
                {
                    case '0': symbVal[i] = 0; break;
                    case '1': symbVal[i] = 1; break;
                    case '2': symbVal[i] = 2; break;
                    case '3': symbVal[i] = 3; break;
                    case '4': symbVal[i] = 4; break;
                    case '5': symbVal[i] = 5; break;
                    case '6': symbVal[i] = 6; break;
                    case '7': symbVal[i] = 7; break;
                    case '8': symbVal[i] = 8; break;
                    case '9': symbVal[i] = 9; break;
                    case 'A': case 'a': symbVal[i] = 10; break;
                    case 'B': case 'b': symbVal[i] = 11; break;
                    case 'C': case 'c': symbVal[i] = 12; break;
                    case 'D': case 'd': symbVal[i] = 13; break;
                    case 'E': case 'e': symbVal[i] = 14; break;
                    case 'F': case 'f': symbVal[i] = 15; break;
                    default: break;
                }
                if (i < sourceLast)
                {
                    degreeSystem *= radix;
                }
                result += (uint)(symbVal[i] * degreeSystem);
            }
            return result;
        }

        public static void CheckThreads()
        {
            // The worker clears the field in its finally block, so it is read once.
            Thread thread = ThreadModemCmd;
            if (thread == null)
            {
                return;
            }
            // ExecuteCmds_Proc catches the resulting ThreadAbortException and returns without a
            // callback, and its finally block clears the field.
            thread.Abort();
        }
    }

}
