/*
 * Stand-in for the device DLLs of the data concentrators (УСПД) CE805 v4.1 (ce805.dll), CE805M
 * v4.5 / v4.6 (CE805M.dll) and УСПД 164-01М v4.0b (uspd164_01m_un.dll), with a simulated
 * concentrator of that kind behind each. One source builds all three; the library tells its kind
 * by its own file name. It exports only the functions AdminTools.cSetting calls.
 *
 * The concentrator holds its meter table (configuration 19, or 6 for CE805M; group 0, one parameter
 * a measuring channel, nine values each), its clock and its alarms. It answers at address 1 over a
 * link that the protocol DLL reports connected (SetProtocol), reads and writes the table's values,
 * answers time and information from its own state, and refuses what it does not hold with an
 * error code (GetErrorDescription gives its text).
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

enum { ERR_NO_LINK = 101, ERR_NO_ANSWER, ERR_NO_SESSION, ERR_CONFIG, ERR_VALUE, ERR_CANCEL, ERR_NOT_SUPPORTED, ERR_VERSION };
/* Request types (AdminTools cConst.REQ_*) this concentrator answers. */
enum { REQ_SEARCH = 1, REQ_CONNECT, REQ_DISCONNECT, REQ_TIME_READ, REQ_TIME_WRITE, REQ_TIME_CORRECT, REQ_DEVINFO };
/* Editor types (cConst.FT_*) and value types (cConst.VT_*). */
enum { FT_CHECKBOX = 0, FT_COMBOLIST = 1, FT_EDITNUMBER = 5, FT_EDITSTRING = 7 };
enum { VT_INT64 = 1, VT_STRING = 3 };
enum { VALUES = 9, MAX_CHANNELS = 32, CONCENTRATOR_ADDRESS = 1, CAPTION_CHANNEL = 0x1000, CAPTION_CONFIRM = 0x0A000071 };

typedef struct { uint32_t sNetAddress, sAddress, dNetAddress, dAddress; void *Identifier; uint8_t UserType; void *UserName, *UserPass; uint32_t TimeOut; } SESSION;
typedef struct { int32_t ID, GroupID, ParameterID, ValueID; uint8_t VType; uint32_t VSize; uint8_t State; void *VBuffer; } REQ_VALUE;
typedef struct { int32_t ValueID; uint8_t VType; uint32_t VSize; void *VBuffer; } COMMAND_VALUE;
typedef struct { uint16_t Year, Month, Day, Hour, Min, Sec, MSec; } DATETIME;
typedef struct { int GroupCount; } CONFIG_DESC;
typedef struct { int CaptionID, ParameterCount, ValueCount; } GROUP_DESC;
typedef struct { int CaptionID; uint8_t ParamType; } PARAMETER_DESC;
typedef struct { int EditorType, ItemCount; const char *MinLimit, *MaxLimit, *Format; } EDITOR_DESC;
typedef struct { const char *Value; int CaptionID; } ITEM_DESC;
typedef struct { char SerialNumber[32], Version[32]; int MeterCount, AlarmCount; } INFO;

/* Value editors: status, flag, serial number, meter type, address, number. */
static const char *statusItems[] = { "Не опрашивается", "Опрашивается", "Нет связи" };
static const char *typeItems[] = { "Не задан", "CE102", "CE301", "CE303", "CE208" };
static const char *itemValues[] = { "0", "1", "2", "3", "4" };
static const struct editor { int type, items; const char *min, *max; int caption; } editors[] = {
    { FT_COMBOLIST, 3, "0", "2", 0x200 }, { FT_CHECKBOX, 0, "0", "1", 0 }, { FT_EDITSTRING, 0, "0", "20", 0 },
    { FT_COMBOLIST, 5, "0", "4", 0x300 }, { FT_EDITSTRING, 0, "0", "16", 0 }, { FT_EDITNUMBER, 0, "0", "255", 0 },
};
enum { E_STATUS, E_FLAG, E_SERIAL, E_TYPE, E_ADDRESS, E_NUMBER, EDITORS };

static const struct kind {
    const char *file, *versions[3], *serialNumber;
    int config, channels, firstAddress;
    int editor[VALUES];
    const char *captions[VALUES];
    int serial, type, address, channel;
} kinds[] = {
    { "ce805.dll", { "4.0", "4.1" }, "805000412", 19, 32, 10001,
      { E_STATUS, E_FLAG, E_SERIAL, E_TYPE, E_ADDRESS, E_NUMBER, E_NUMBER, E_FLAG, E_NUMBER },
      { "Статус", "Адрес готов", "Заводской номер", "Тип счетчика", "Сетевой адрес", "Тарифов", "Период опроса, мин", "МС", "Канал связи" },
      2, 3, 4, 8 },
    { "CE805M.dll", { "4.4", "4.5", "4.6" }, "805200456", 6, 16, 20001,
      { E_STATUS, E_SERIAL, E_TYPE, E_NUMBER, E_ADDRESS, E_NUMBER, E_NUMBER, E_FLAG, E_NUMBER },
      { "Статус", "Заводской номер", "Тип счетчика", "Тарифов", "Сетевой адрес", "Канал связи", "Период опроса, мин", "МС", "Группа" },
      1, 2, 4, 5 },
    { "uspd164_01m_un.dll", { "3.9", "4.0" }, "164010040", 19, 24, 30001,
      { E_STATUS, E_FLAG, E_SERIAL, E_TYPE, E_ADDRESS, E_NUMBER, E_NUMBER, E_FLAG, E_NUMBER },
      { "Статус", "Адрес готов", "Заводской номер", "Тип счетчика", "Сетевой адрес", "Тарифов", "Период опроса, мин", "МС", "Канал связи" },
      2, 3, 4, 8 },
};

static const struct kind *K = &kinds[0];
/* The concentrator: meter table, clock offset from the computer's clock, alarms. */
static int64_t number[MAX_CHANNELS][VALUES];
static char text[MAX_CHANNELS][VALUES][24];
static int64_t clockOffset = -95;
static int alarms = 3;
static int connected, linkRequired = 1;
static int (*linkConnected)(unsigned address);
static char caption[64];

__attribute__((constructor)) static void init(void)
{
    Dl_info info;
    if (dladdr((void *)init, &info) && info.dli_fname) {
        const char *name = strrchr(info.dli_fname, '/');
        name = name ? name + 1 : info.dli_fname;
        for (unsigned i = 0; i < sizeof(kinds) / sizeof(kinds[0]); i++)
            if (strcmp(name, kinds[i].file) == 0) K = &kinds[i];
        /* The concentrator keeps its memory while the program runs, however often its DLL is
         * loaded and freed. */
        dlopen(info.dli_fname, RTLD_LAZY | RTLD_NOLOAD | RTLD_NODELETE);
    }
    /* Meters on the first six channels. */
    for (int c = 0; c < K->channels; c++) {
        number[c][K->channel] = c;
        if (c >= 6) continue;
        number[c][0] = 1;
        number[c][K->type] = 1 + c % 4;
        number[c][6] = 30;
        snprintf(text[c][K->serial], sizeof(text[c][0]), "%s%03d", K->serialNumber, 100 + c);
        snprintf(text[c][K->address], sizeof(text[c][0]), "%d", K->firstAddress + c);
    }
}

const char *GetErrorDescription(unsigned code)
{
    switch (code) {
    case ERR_NO_LINK: return "Нет связи с УСПД: канал не открыт или протокол не задан";
    case ERR_NO_ANSWER: return "УСПД не отвечает по этому адресу";
    case ERR_NO_SESSION: return "Нет сеанса связи с УСПД";
    case ERR_CONFIG: return "В УСПД нет такой конфигурации или параметра";
    case ERR_VALUE: return "УСПД отверг значение";
    case ERR_CANCEL: return "Обмен прерван";
    case ERR_NOT_SUPPORTED: return "Запрос не поддерживается УСПД";
    case ERR_VERSION: return "Неизвестная версия УСПД";
    default: return NULL;
    }
}

const char *GetCaptionDescription(unsigned id)
{
    if (id == 1) return "Счетчики";
    if (id >= 0x100 && id < 0x100 + VALUES) return K->captions[id - 0x100];
    if (id >= 0x200 && id < 0x203) return statusItems[id - 0x200];
    if (id >= 0x300 && id < 0x305) return typeItems[id - 0x300];
    if (id == CAPTION_CONFIRM) return "Квитировать все аварии";
    if (id >= CAPTION_CHANNEL && id < CAPTION_CHANNEL + (unsigned)K->channels) {
        snprintf(caption, sizeof(caption), "Канал %u", id - CAPTION_CHANNEL + 1);
        return caption;
    }
    return NULL;
}

int SetProtocol(int (*connectedFn)(unsigned address))
{
    linkConnected = connectedFn;
    return 0;
}

void SetLinkRequired(int required) { linkRequired = required; }

static int version(int device)
{
    return device >= 0 && device < 3 && K->versions[device] ? 0 : ERR_VERSION;
}

static int describe(int device, int config, int group, int parameter)
{
    if (version(device)) return ERR_VERSION;
    return config != K->config || group != 0 || parameter >= K->channels ? ERR_CONFIG : 0;
}

int GetConfigDesc(int device, int config, CONFIG_DESC *desc)
{
    int r = describe(device, config, 0, 0);
    if (!r) desc->GroupCount = 1;
    return r;
}

int GetGroupDesc(int device, int config, int group, GROUP_DESC *desc)
{
    int r = describe(device, config, group, 0);
    if (!r) { desc->CaptionID = 1; desc->ParameterCount = K->channels; desc->ValueCount = VALUES; }
    return r;
}

int GetParameterDesc(int device, int config, int group, int parameter, PARAMETER_DESC *desc)
{
    int r = describe(device, config, group, parameter);
    /* Read and written (PARAMETER_TYPE.AUTO). */
    if (!r) { desc->CaptionID = CAPTION_CHANNEL + parameter; desc->ParamType = 2; }
    return r;
}

int GetValueEditor(int device, int config, int group, int parameter, int value, int *editor)
{
    int r = value < 0 || value >= VALUES ? ERR_CONFIG : describe(device, config, group, parameter);
    if (!r) *editor = K->editor[value];
    return r;
}

int GetParameterSubGroupIndex(int device, int config, int group, int parameter, int *subGroup)
{
    int r = describe(device, config, group, parameter);
    if (!r) *subGroup = -1;
    return r;
}

int GetValueDesc(int device, int config, int group, int value, int *captionId)
{
    int r = value < 0 || value >= VALUES ? ERR_CONFIG : describe(device, config, group, 0);
    if (!r) *captionId = 0x100 + value;
    return r;
}

int GetEditorCount(int device, int *count)
{
    *count = EDITORS;
    return version(device);
}

int GetEditor(int device, int editor, EDITOR_DESC *desc)
{
    if (editor < 0 || editor >= EDITORS) return ERR_CONFIG;
    desc->EditorType = editors[editor].type;
    desc->ItemCount = editors[editor].items;
    desc->MinLimit = editors[editor].min;
    desc->MaxLimit = editors[editor].max;
    desc->Format = "";
    return version(device);
}

int GetEditorItem(int device, int editor, int item, ITEM_DESC *desc)
{
    if (editor < 0 || editor >= EDITORS || item < 0 || item >= editors[editor].items) return ERR_CONFIG;
    desc->Value = itemValues[item];
    desc->CaptionID = editors[editor].caption + item;
    return version(device);
}

/* The one command: 0, acknowledge all alarms, with one value (0). */
int GetCommandValue(int device, int command, int value, int *count, int *editor, int *captionId)
{
    if (command != 0 || value > 0) return ERR_NOT_SUPPORTED;
    *count = 1;
    *editor = E_NUMBER;
    *captionId = CAPTION_CONFIRM;
    return version(device);
}

static int linked(const SESSION *s, int needSession)
{
    if (linkRequired && (!linkConnected || !linkConnected(s->dAddress))) return ERR_NO_LINK;
    if (s->dAddress != CONCENTRATOR_ADDRESS) return ERR_NO_ANSWER;
    return needSession && !connected ? ERR_NO_SESSION : 0;
}

/* The value v of channel c, checked against its editor; 0 - it may be stored. */
static int check(const REQ_VALUE *v, int write)
{
    if (v->ID != K->config || v->GroupID != 0 || v->ParameterID < 0 || v->ParameterID >= K->channels
        || v->ValueID < 0 || v->ValueID >= VALUES)
        return ERR_CONFIG;
    const struct editor *e = &editors[K->editor[v->ValueID]];
    if (e->type == FT_EDITSTRING) {
        if (v->VType != VT_STRING) return ERR_VALUE;
        if (!write) return 0;
        const uint16_t *s = v->VBuffer;
        unsigned n = 0;
        for (; n < v->VSize / 2 && s[n]; n++)
            if (s[n] < '0' || s[n] > '9') return ERR_VALUE;
        return n > (unsigned)atoi(e->max) ? ERR_VALUE : 0;
    }
    if (v->VType != VT_INT64 || v->VSize < 8) return ERR_VALUE;
    int64_t x;
    memcpy(&x, v->VBuffer, 8);
    return write && (x < atoi(e->min) || x > atoi(e->max)) ? ERR_VALUE : 0;
}

int ExecuteValue(const SESSION *s, int device, int action, REQ_VALUE *values, unsigned count, unsigned char (*callBack)(unsigned))
{
    int r = version(device);
    if (!r) r = linked(s, 1);
    /* A write is taken whole or not at all. */
    for (unsigned i = 0; i < count && !r && action == 1; i++) r = check(&values[i], 1);
    if (r) return r;
    for (unsigned i = 0; i < count; i++) {
        REQ_VALUE *v = &values[i];
        if (callBack && !callBack(1)) return ERR_CANCEL;
        usleep(8000);
        if (check(v, 0)) { r = ERR_CONFIG; continue; }
        char *t = text[v->ParameterID][v->ValueID];
        int64_t *x = &number[v->ParameterID][v->ValueID];
        if (v->VType == VT_STRING) {
            uint16_t *b = v->VBuffer;
            unsigned n = 0;
            if (action == 1) {
                for (; n < v->VSize / 2 && n < sizeof(text[0][0]) - 1 && b[n]; n++) t[n] = (char)b[n];
                t[n] = 0;
            } else {
                for (; t[n] && n + 1 < v->VSize / 2; n++) b[n] = (uint8_t)t[n];
                b[n] = 0;
            }
        } else if (action == 1) {
            memcpy(x, v->VBuffer, 8);
        } else {
            memcpy(v->VBuffer, x, 8);
        }
        v->State = 1;
    }
    return r;
}

int ExecuteCommand(const SESSION *s, int device, int command, COMMAND_VALUE *values, unsigned count)
{
    int r = version(device);
    if (!r) r = linked(s, 1);
    if (r) return r;
    if (command != 0 || count != 1 || values[0].VType != VT_INT64) return ERR_NOT_SUPPORTED;
    alarms = 0;
    return 0;
}

static void clockNow(DATETIME *dt)
{
    struct timespec now;
    clock_gettime(CLOCK_REALTIME, &now);
    time_t t = now.tv_sec + clockOffset;
    struct tm tm;
    localtime_r(&t, &tm);
    *dt = (DATETIME){ tm.tm_year + 1900, tm.tm_mon + 1, tm.tm_mday, tm.tm_hour, tm.tm_min, tm.tm_sec, now.tv_nsec / 1000000 };
}

int ExecuteRequest(const SESSION *s, int device, int request, int action, void *data)
{
    int r = version(device);
    if (!r) r = linked(s, request != REQ_SEARCH && request != REQ_CONNECT);
    if (r) return r;
    switch (request) {
    case REQ_SEARCH:
        return 0;
    case REQ_CONNECT:
        connected = 1;
        return 0;
    case REQ_DISCONNECT:
        connected = 0;
        return 0;
    case REQ_TIME_READ:
        clockNow(data);
        return 0;
    case REQ_TIME_WRITE: {
        const DATETIME *dt = data;
        struct tm tm = { .tm_year = dt->Year - 1900, .tm_mon = dt->Month - 1, .tm_mday = dt->Day, .tm_hour = dt->Hour, .tm_min = dt->Min, .tm_sec = dt->Sec, .tm_isdst = -1 };
        clockOffset = (int64_t)mktime(&tm) - time(NULL);
        return 0;
    }
    case REQ_TIME_CORRECT:
        clockOffset += *(int *)data;
        return 0;
    case REQ_DEVINFO: {
        INFO *info = data;
        memset(info, 0, sizeof(*info));
        snprintf(info->SerialNumber, sizeof(info->SerialNumber), "%s", K->serialNumber);
        snprintf(info->Version, sizeof(info->Version), "%s", K->versions[device]);
        for (int c = 0; c < K->channels; c++) info->MeterCount += text[c][K->address][0] != 0;
        info->AlarmCount = alarms;
        return 0;
    }
    default:
        return ERR_NOT_SUPPORTED;
    }
}
