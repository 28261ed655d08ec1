/*
 * Holds the core's shared constants as plain numbers, strings and enums, with no logic. Some
 * groups are numbered to match each other. The FT_ editor codes equal the positions of editorType
 * members, and varType takes its values from the VT_ constants, so changing one side means
 * changing the other. The four access tables share one shape of ten rows by eight columns, indexed
 * [interface, action], and each table allows everything the previous one does.
 */
namespace AdminTools
{
/// <summary>
/// Константы ядра AdminTools: типы запросов, редакторов и значений, состояния обмена, таблицы
/// доступа и подписи сообщений.
/// </summary>
public partial class cConst
{
    // Типы запросов (cMain.RequestType); 0 - нет запроса или запрос отменен.
    public const int REQ_CANCEL = 0;
    /// <summary>
    /// Codes run without gaps from 0 to 26, with each read next to its matching write, for example
    /// 4 time read and 5 time write. A new kind needs a number not already used.
    /// </summary>
    public const int REQ_SEARCH = 1;
    public const int REQ_CONNECT = 2;
    public const int REQ_DISCONNECT = 3;
    public const int REQ_TIME_READ = 4;
    public const int REQ_TIME_WRITE = 5;
    public const int REQ_TIME_CORRECT = 6;
    public const int REQ_DEVINFO = 7;
    public const int REQ_STATE_READ = 8;
    public const int REQ_STATE_WRITE = 9;
    public const int REQ_COM_EXEC = 10;
    public const int REQ_CONFIG_READ = 11;
    public const int REQ_CONFIG_WRITE = 12;
    public const int REQ_EXT_CONFIG_READ = 13;
    public const int REQ_EXT_CONFIG_WRITE = 14;
    public const int REQ_FIRMWARE_WRITE = 15;
    public const int REQ_CALIBR_READ = 16;
    public const int REQ_CALIBR_WRITE = 17;
    public const int REQ_CALIBR_CLEAR = 18;
    public const int REQ_ARCH_TIME_READ = 19;
    public const int REQ_ARCH_TIME_WRITE = 20;
    public const int REQ_ARCH_TIME_WRITECHECK = 21;
    public const int REQ_ARCH_TIME_CLEAR = 22;
    /// <summary>
    /// The journal reads 23 and 24 follow the archive requests, and the two clear requests 25 and
    /// 26 end the list.
    /// </summary>
    public const int REQ_JOUR_READ = 23;
    public const int REQ_EXT_JOUR_READ = 24;
    public const int REQ_JSTATE_CLEAR = 25;
    public const int REQ_STATE_CLEAR = 26;

    // Типы редакторов значений (поле EditorType редактора), по порядку cConst.editorType.
    public const byte FT_CHECKBOX = 0;
    /// <summary>
    /// Each FT_ code equals the position of the matching editorType member, for example
    /// FT_EDITFLOAT 6 and editorType.Float, so the byte value can be cast straight to editorType.
    /// </summary>
    public const byte FT_COMBOLIST = 1;
    public const byte FT_COMBOLISTFLOAT = 2;
    public const byte FT_COMBOEDIT = 3;
    public const byte FT_COMBODATETIME = 4;
    public const byte FT_EDITNUMBER = 5;
    public const byte FT_EDITFLOAT = 6;
    public const byte FT_EDITSTRING = 7;
    public const byte FT_EDITBIN = 8;
    public const byte FT_EDITDATETIME = 9;
    /// <summary>
    /// Codes 10 to 13 match ArrBool, ArrInt, ArrFloat and ArrDateTime.
    /// </summary>
    public const byte FT_EXTEDIT = 10;
    public const byte FT_EXTEDITNUMBER = 11;
    public const byte FT_EXTEDITFLOAT = 12;
    public const byte FT_EXTEDITDATETIME = 13;

    // Типы значений в буфере обмена с устройством (по порядку cConst.varType).
    public const byte VT_INT64 = 1;
    public const byte VT_DOUBLE = 2;
    public const byte VT_STRING = 3;
    public const byte VT_DATETIME = 4;
    public const byte VT_EXTBYTE = 5;

    // Запросы к устройству: чтение, запись, расширенное чтение, сведения.
    public const byte II_GETREQUEST = 0;
    public const byte II_SETREQUEST = 1;
    public const byte II_EXTGETREQUEST = 2;
    public const byte II_GETINFO = 3;
    public const byte II_GETDEVINFO = 4;
    public const byte II_CLEARINFO = 5;
    public const byte II_INFO_FIRMWARE = 6;

    // Состояние обмена с устройством (XS_) и сессии (SS_).
    public const byte XS_OK = 1;
    public const byte XS_EXCHANGE = 2;
    public const byte XS_EXCHANGE_ERROR = 3;
    public const byte XS_ERROR = 4;
    public const byte SS_DISCONNECT = 0;
    public const byte SS_CONNECT = 1;

    // Источник запроса: связь с устройством, хранилище (последовательное / сетевое).
    public const byte MEMORY_SERIAL = 1;
    public const byte MEMORY_NET = 2;
    public const byte DISABLE_OPT = 0;
    public const byte ENABLE_OPT = 1;
    // Режим обмена: модули ищутся по имени, в режиме USB - по пути.
    public const byte EM_USB = 1;

    // Коды ошибок программы (коды подключаемых DLL положительны).
    public const int ERR_NULL = 0;
    public const int ERR_INVALID_SESSION = -10001;

    public const string LOCAL_SETTING_DESC = "Локальные настройки";
    /// <summary>
    /// Буфер для строки, читаемой из устройства.
    /// </summary>
    public static readonly string MAX_STRING = new string(' ', 255);

    public const string ERROR_CAPTION = "Ошибка";
    public const string ERROR_SET_CAPTION = "Ошибка настройки";
    public const string CONTINUE_CAPTION = "Продолжить?";
    public const string ACCESS_ERR_CAP = "Недостаточно прав для выполнения операции";
    public const string NO_CHECK_DEVICE = "Не выбрано ни одного устройства";
    public const string INCOR_PARAMS_COUNT_CAP = "Не выбрано ни одного параметра";
    public const string INCORRECT_NAME_CAP = "Неверное имя";
    public const string NETWORK_OBJECT_CAP = "Объект";
    public const string LANGUAGE_LOAD_ERR_CAP = "Ошибка загрузки описаний модуля";
    public const string PROTOCOL_DLL_LOAD_ERR_CAP = "Ошибка загрузки модуля протокола";
    public const string PROTOCOL_DLL_NOT_SET = "Протокол не задан";
    public const string COMM_DLL_LOAD_ERR_CAP = "Ошибка загрузки модуля канала связи";
    public const string COMM_DLL_NOT_SET = "Канал связи не задан";
    public const string STORAGE_DLL_LOAD_ERR_CAP = "Ошибка загрузки модуля хранилища";
    public const string STORAGE_DLL_NOT_SET = "Хранилище не задано";
    public const string SESSION_ERR_CAP = "Нет соединения с устройством";
    public const string REQ_OK_CAP = "Выполнено";
    public const string REQ_CANCEL_CAP = "Отменено";
    public const string GROUP_CAP = "Группа";
    public const string PARAM_CAP = "Параметр";
    public const string VALUE_CAP = "Значение";
    public const string EDITOR_FILL_ERR_CAP = "значение не заполнено или заполнено неверно";
    public const string VALUE_MAX_ERR_CAP = "значение больше";
    public const string VALUE_MIN_ERR_CAP = "значение меньше";
    /// <summary>
    /// These three captions are fragments of one sentence about string length: "from", "to" and
    /// "characters".
    /// </summary>
    public const string VALUE_LENGTH_ERR_CAP = "длина строки должна быть от";
    public const string VALUE_STRING_END_ERR_CAP = "до";
    public const string VALUE_STRING_SIMBOL_ERR_CAP = "символов";

    // Доступ к действиям [интерфейс, действие] по типу пользователя. Интерфейсы: 0 - связь,
    // 1 - время, 2 - сведения, 3 - команды, 4 - конфигурация, 5 - калибровка, 6 - архивы,
    // 7 - журналы, 8 - поиск.
    public static readonly bool[,] ActionUserAccess = {
        { true, true, true, false, false, false, false, false },
        { true, false, false, false, false, false, false, false },
        { true, true, false, false, false, false, false, false },
        { false, false, false, false, false, false, false, false },
        { true, false, true, false, false, false, false, false },
        { true, false, false, false, false, false, false, false },
        { true, false, false, false, true, false, false, false },
        { true, true, false, true, false, false, false, false },
        { true, true, true, false, false, false, false, false },
        { false, false, false, false, false, false, false, false } };
    /// <summary>
    /// Columns 5 to 7 and row 9 are false in all four tables. The operator table adds to the user
    /// table on interfaces 1, 3, 6 and 7; for example, interface 3 action 0 is false for a user and
    /// true for an operator.
    /// </summary>
    public static readonly bool[,] ActionOperatorAccess = {
        { true, true, true, false, false, false, false, false },
        { true, true, true, false, false, false, false, false },
        { true, true, true, false, false, false, false, false },
        { true, false, false, false, false, false, false, false },
        { true, false, true, false, false, false, false, false },
        { true, false, false, false, false, false, false, false },
        { true, true, true, true, true, false, false, false },
        { true, true, true, true, false, false, false, false },
        { true, true, true, false, false, false, false, false },
        { false, false, false, false, false, false, false, false } };
    /// <summary>
    /// The admin table adds to the operator table only on interface 4, actions 1 and 3, and on
    /// interface 5, actions 1 to 3.
    /// </summary>
    public static readonly bool[,] ActionAdminAccess = {
        { true, true, true, false, false, false, false, false },
        { true, true, true, false, false, false, false, false },
        { true, true, true, false, false, false, false, false },
        { true, false, false, false, false, false, false, false },
        { true, true, true, true, false, false, false, false },
        { true, true, true, true, false, false, false, false },
        { true, true, true, true, true, false, false, false },
        { true, true, true, true, false, false, false, false },
        { true, true, true, false, false, false, false, false },
        { false, false, false, false, false, false, false, false } };
    /// <summary>
    /// The super-admin table differs from the admin table in one cell: interface 4, action 4.
    /// </summary>
    public static readonly bool[,] ActionSAdminAccess = {
        { true, true, true, false, false, false, false, false },
        { true, true, true, false, false, false, false, false },
        { true, true, true, false, false, false, false, false },
        { true, false, false, false, false, false, false, false },
        { true, true, true, true, true, false, false, false },
        { true, true, true, true, false, false, false, false },
        { true, true, true, true, true, false, false, false },
        { true, true, true, true, false, false, false, false },
        { true, true, true, false, false, false, false, false },
        { false, false, false, false, false, false, false, false } };

    public enum ACTION { LOAD = 0, SAVE = 1 }
    public enum setGet { Get = 0, Set = 1 }
    public enum action { Init = 0 }
    /// <summary>
    /// Номер модуля (ячейки) подключаемой DLL: 2 - DLL устройства; 3, 4, 5 - протокол, канал
    /// связи, хранилище.
    /// </summary>
    public enum module { config = 2 }
    /// <summary>
    /// Подписи берутся у DLL устройства (модуль 2).
    /// </summary>
    public enum SETTING { L_CURRENT = 2 }
    public enum CAPTION_TYPE { CURRENT = 0 }
    public enum configCaption { Value = 0 }
    /// <summary>
    /// cSuccess is 0, the same number as ERR_NULL.
    /// </summary>
    public enum res { cSuccess = 0 }
    /// <summary>
    /// Файлы конфигурации: DEVICE - конфигурация отдельного устройства.
    /// </summary>
    public enum DataBaseType { DEVICE = 1 }
    /// <summary>
    /// DISABLE and ENABLE carry the same numbers, 0 and 1, as DISABLE_OPT and ENABLE_OPT.
    /// </summary>
    public enum PARAMETER_STATE { DISABLE = 0, ENABLE = 1 }
    /// <summary>
    /// MEMORY - только чтение, MANUAL - только запись, AUTO - чтение и запись.
    /// </summary>
    public enum PARAMETER_TYPE { MEMORY = 0, MANUAL = 1, AUTO = 2 }
    public enum STORAGE_TYPE { COMMUNICATION = 0, FILE = 1 }
    /// <summary>
    /// Типы редакторов значений, как их читает ReadConfigValueFromBuffer.
    /// </summary>
    public enum editorType
    {
        /// <summary>
        /// Declaration order gives 0 to 13, the same numbers as FT_CHECKBOX through
        /// FT_EXTEDITDATETIME. Inserting a member in the middle would shift every later value out
        /// of step with those codes.
        /// </summary>
        BoolValue, EnumInt, EnumFloat, EnumString, EnumDateTime, Int, Float, String, Ip, DateTime,
        ArrBool, ArrInt, ArrFloat, ArrDateTime
    }
    /// <summary>
    /// Те же типы редакторов под именами проверки конфигурации.
    /// </summary>
    public enum EDITOR_TYPE { CHECKED = 0, COMBOBOX = 1, R_COMBOBOX = 2, INTEGER = 5, REAL = 6, EDITOR = 7, R_EDITOR = 8, D_EDITOR = 9, LINE = 10 }
    /// <summary>
    /// Values come from the VT_ constants, so Int is 1 and Array is 5, and no member has the value
    /// 0.
    /// </summary>
    public enum varType { Int = VT_INT64, Float = VT_DOUBLE, String = VT_STRING, DateTime = VT_DATETIME, Array = VT_EXTBYTE }
}
}
