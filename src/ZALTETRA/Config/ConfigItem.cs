/*
 * Models a settings page as a list of editors plus groups of parameters. All ids are list
 * positions, as returned by AddEditor and AddGroup. Each parameter carries its captions, object
 * indexes, scaling and editor ids, and does its I/O through event handlers. A group is read in one
 * batched ReadGroup request when the library supports it and every parameter has both batch
 * handlers; otherwise each parameter is read alone. Values pass through a dictionary of IntPtr
 * buffers keyed by ValueKey, and group flags decide how writes order their pre-write handlers and
 * handle errors.
 */
using System;
using System.Collections.Generic;

namespace ZALTETRA.Config
{
    /// <summary>
    /// Used for read, write and pre-write handlers; ConfigID receives the page's itemID.
    /// </summary>
    public unsafe delegate void ConfigParametrEventHandler(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack);
    /// <summary>
    /// Returns the request strings this parameter needs in a group read.
    /// </summary>
    public unsafe delegate List<string> GetToReadEventHandler(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack);
    /// <summary>
    /// Called after the single group request, without a session or callback.
    /// </summary>
    public delegate void SetReadDataEventHandler(ConfigParametr sender, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList);

    /// <summary>
    /// Страница настроек: редакторы (номер - порядок добавления) и группы параметров.
    /// </summary>
    public class ConfigItem : TreeItem, IDisposable
    {
        /// <summary>
        /// An editor's list position is its id, used by ConfigParametr.editors and GetEditor.
        /// </summary>
        public List<ConfigEditor> editors = new List<ConfigEditor>();
        public List<ConfigGroup> groups = new List<ConfigGroup>();

        public void Init(int itemID, int captionID, bool visible)
        {
            Init(itemID, captionID, visible, ItemType.PAGE, SectionType.CONFIG);
        }

        /// <summary>
        /// Returns the new item's position; the third editor added gets id 2.
        /// </summary>
        public int AddEditor(ConfigEditor editor)
        {
            editors.Add(editor);
            return editors.Count - 1;
        }

        public int AddGroup(ConfigGroup group)
        {
            groups.Add(group);
            return groups.Count - 1;
        }

        public void GetGroupCount(out int pCount)
        {
            pCount = groups.Count;
        }

        public void GetGroupDesc(int GroupID, out int pCaptionID, out int pValueCount, out int pParametrCount)
        {
            // GroupID is used directly as a list index; an out-of-range id throws
            // ArgumentOutOfRangeException.
            ConfigGroup group = groups[GroupID];
            pCaptionID = group.captionID;
            pValueCount = group.values.Count;
            pParametrCount = group.parametrs.Count;
        }

        public void GetValueDesc(int GroupID, int ValueID, out int pCaptionID)
        {
            pCaptionID = groups[GroupID].values[ValueID];
        }

        // заголовок параметра и редактор колонки ValueID (последний, если их меньше)
        public void GetParametrDesc(int GroupID, int ParameterID, int ValueID, out int pCaptionID, out int pEditorID)
        {
            ConfigParametr p = groups[GroupID].parametrs[ParameterID];
            pCaptionID = p.captionID;
            // With editors [4, 7], ValueID 0 gives 4, 1 gives 7, and 5 also gives 7; a parameter
            // with no editors gives -1.
            pEditorID = p.editors.Count == 0 ? -1 : p.editors[Math.Min(ValueID, p.editors.Count - 1)];
        }

        public ConfigEditor GetEditor(int EditorID)
        {
            return editors[EditorID];
        }

        /// <summary>
        /// Чтение группы: если библиотека читает группой и у каждого параметра есть OnGetToRead -
        /// один запрос из их списков (Protocol.ReadGroup) и OnSetReadData каждому; иначе OnRead
        /// каждого параметра по очереди.
        /// </summary>
        public unsafe void ReadConfig(SESSION Session, int GroupID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<ConfigParametr> ps = groups[GroupID].parametrs;
            // TrueForAll is true for an empty group, so an empty group takes this path and sends
            // nothing.
            if (ce308.Prot.dll.IsGroupRead && ps.TrueForAll(p => p.CanReadInGroup))
            {
                List<string> request = new List<string>();
                // Requests are gathered in parameter order with duplicates dropped: lists [A, B]
                // and [B, C] give A, B, C.
                for (int i = 0; i < ps.Count; i++)
                    foreach (string r in ps[i].GetToRead(Session, itemID, GroupID, i, cValueList, pProcessCallBack))
                        if (!request.Contains(r))
                            request.Add(r);
                // With no requests, ReadGroup is skipped, but SetReadData still runs for each
                // parameter.
                if (request.Count > 0)
                    ce308.Prot.dll.ReadGroup(Session, string.Concat(request));
                for (int i = 0; i < ps.Count; i++)
                    ps[i].SetReadData(itemID, GroupID, i, cValueList);
            }
            else
                for (int i = 0; i < ps.Count; i++)
                    ps[i].Read(Session, itemID, GroupID, i, cValueList, pProcessCallBack);
        }

        /// <summary>
        /// Запись группы: сначала обработчики перед записью (при isOneBefore - только первого
        /// параметра), затем OnWrite каждого. При isStopByGroup первая ошибка останавливает запись,
        /// иначе пишутся остальные, а ошибка передается после них.
        /// </summary>
        public unsafe void WriteConfig(SESSION Session, int GroupID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigGroup group = groups[GroupID];
            Exception error = null;
            for (int i = 0; i < group.parametrs.Count; i++)
            {
                try
                {
                    // With isOneBefore, only the first parameter runs BeforeExecute; otherwise
                    // each does. If BeforeExecute throws, that parameter's Write is skipped.
                    if (i == 0 || !group.isOneBefore)
                        group.parametrs[i].BeforeExecute(Session, itemID, GroupID, i, cValueList, pProcessCallBack);
                    group.parametrs[i].Write(Session, itemID, GroupID, i, cValueList, pProcessCallBack);
                }
                catch (Exception e)
                {
                    if (group.isStopByGroup)
                        throw;
                    // Only the first error is kept; later ones are dropped.
                    error = error ?? e;
                }
            }
            if (error != null)
                throw error;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only empties the lists; the editors and groups themselves are not disposed here.
                editors.Clear();
                groups.Clear();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Группа параметров: заголовки колонок значений (AddValue) и параметры.
    /// isOneBefore - обработчик перед записью вызывается один раз на группу; isStopByGroup -
    /// ошибка одного параметра останавливает запись группы.
    /// </summary>
    public class ConfigGroup
    {
        public int captionID;
        public bool isOneBefore;
        public bool isStopByGroup;
        /// <summary>
        /// Column caption ids; their count is the group's pValueCount.
        /// </summary>
        public List<int> values = new List<int>();
        public List<ConfigParametr> parametrs = new List<ConfigParametr>();

        public ConfigGroup(int captionID)
        {
            this.captionID = captionID;
        }

        public void AddValue(int captionID)
        {
            values.Add(captionID);
        }

        public void AddParametr(ConfigParametr p)
        {
            parametrs.Add(p);
        }
    }

    /// <summary>
    /// Параметр страницы: заголовок (id), объект DLMS (dlms, idx), имя и индексы параметра в
    /// приборе, множитель и делитель значения, редакторы его колонок и обработчики.
    /// </summary>
    public class ConfigParametr
    {
        public int captionID;
        public byte dlms;
        public int idx;
        public string paramName = "";
        public int paramIndex = -1;
        public int paramIndex3 = -1;
        /// <summary>
        /// Both default to 1 unless the longest constructor sets them.
        /// </summary>
        public int keff = 1;
        public int divisor = 1;
        public bool isOneItem;
        public bool IsDLMS;
        public List<int> editors = new List<int>();

        public event ConfigParametrEventHandler OnRead;
        public event ConfigParametrEventHandler OnWrite;
        public event ConfigParametrEventHandler OnBeforeExecute;
        public event GetToReadEventHandler OnGetToRead;
        public event SetReadDataEventHandler OnSetReadData;

        public ConfigParametr(int captionID, byte dlms, int idx)
        {
            this.captionID = captionID;
            this.dlms = dlms;
            this.idx = idx;
        }

        /// <summary>
        /// The constructors chain, each adding fields to the shorter one's.
        /// </summary>
        public ConfigParametr(int captionID, byte dlms, int idx, string paramName, int paramIndex)
            : this(captionID, dlms, idx)
        {
            this.paramName = paramName;
            this.paramIndex = paramIndex;
        }

        public ConfigParametr(int captionID, byte dlms, int idx, string paramName, int paramIndex, int keff, int divisor, bool isOneItem)
            : this(captionID, dlms, idx, paramName, paramIndex)
        {
            this.keff = keff;
            this.divisor = divisor;
            this.isOneItem = isOneItem;
        }

        public void AddEditor(int editorID)
        {
            editors.Add(editorID);
        }

        public bool CanReadInGroup
        {
            // Both handlers are required; with only one, ReadConfig falls back to per-parameter
            // Read.
            get { return OnGetToRead != null && OnSetReadData != null; }
        }

        public unsafe void Read(SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // A parameter without a handler is skipped; Write and BeforeExecute follow the same
            // rule.
            if (OnRead != null)
                OnRead(this, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
        }

        public unsafe void Write(SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            if (OnWrite != null)
                OnWrite(this, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
        }

        public unsafe void BeforeExecute(SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            if (OnBeforeExecute != null)
                OnBeforeExecute(this, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
        }

        public unsafe List<string> GetToRead(SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // Unlike Read, there is no null check: this is called only after CanReadInGroup, and
            // calling it directly without a handler throws NullReferenceException.
            return OnGetToRead(this, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
        }

        public void SetReadData(int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
        {
            OnSetReadData(this, ConfigID, GroupID, ParameterID, cValueList);
        }
    }

    /// <summary>
    /// Раздел настроек. Значения параметров лежат в буферах программы, которые она передает
    /// словарем по ключу "страница.группа.параметр.колонка".
    /// </summary>
    public class ConfigSection : Section
    {
        public static string ValueKey(int ConfigID, int GroupID, int ParameterID, int index)
        {
            return string.Format("{0}.{1}.{2}.{3}", ConfigID, GroupID, ParameterID, index);
        }

        public static IntPtr GetValueFromDict(Dictionary<string, IntPtr> cValueList, int ConfigID, int GroupID, int ParameterID, int index)
        {
            // The dictionary indexer throws KeyNotFoundException when no buffer was supplied for
            // the key.
            return cValueList[ValueKey(ConfigID, GroupID, ParameterID, index)];
        }
    }
}
