/*
 * Stand-in for CE831wmrnet.dll, the link-layer library of the WMRNet radio network, with a small
 * simulated network behind it. It exports only the functions that ZALTETRABridge.Communication calls.
 * Every function returns an error code, 0 for success (GetErrorDescription gives its text).
 *
 * The network: two meters that answer the IEC request ("/?!" SOH "R1" STX command "()" ETX BCC) to
 * SNUMB and IDENT, one that answers only the 0x68 frame asking for the meter number (data identifier
 * 04 00 04 02), one that answers nothing, and a module whose id is not a meter's. Each answer is built
 * from the request: its command, the meter's address, the check sums.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

enum { ERR_NOT_ACTIVE = 2, ERR_NO_MODULE, ERR_NOT_CONNECTED, ERR_BUFFER, ERR_SETTINGS };
enum { IEC, FRAME68, SILENT };

static const struct meter {
    const char *id;
    int protocol;
    const char *sn;
    const char *type;
} network[] = {
    { "000000021345", IEC, "009217063000123", "CE303" },
    { "000000021346", IEC, "009217063000456", "CE301" },
    { "000011112222", FRAME68, "180412345678", "" },
    { "000000031337", SILENT, "", "" },
    { "0000000000000081", SILENT, "", "" },
};
#define METERS (int)(sizeof(network) / sizeof(network[0]))

static int active;
static int connected = -1;
static uint8_t answer[256];
static int answerLength, answerRead;
/* The link profile: radio channel, power and network number. */
static uint8_t settings[4] = { 1, 3, 0x12, 0x34 };

const char *GetErrorDescription(unsigned code)
{
    switch (code) {
    case ERR_NOT_ACTIVE: return "Канал связи не активирован";
    case ERR_NO_MODULE: return "Модуль не найден в сети";
    case ERR_NOT_CONNECTED: return "Нет соединения с модулем";
    case ERR_BUFFER: return "Мал буфер";
    case ERR_SETTINGS: return "Неверные настройки";
    default: return "Неизвестная ошибка";
    }
}

unsigned Activate(void)
{
    active = 1;
    return 0;
}

unsigned DeActivate(void)
{
    active = 0;
    connected = -1;
    return 0;
}

unsigned Connect(int connect, const char *id)
{
    int i;
    if (!active)
        return ERR_NOT_ACTIVE;
    answerLength = answerRead = 0;
    connected = -1;
    if (!connect)
        return 0;
    for (i = 0; i < METERS; i++)
        if (strcmp(network[i].id, id) == 0) {
            connected = i;
            return 0;
        }
    return ERR_NO_MODULE;
}

unsigned GetModulesDescriptions(char *buffer, int size)
{
    int i, used = 0;
    for (i = 0; i < METERS; i++) {
        int length = (int)strlen(network[i].id);
        if (used + length + 2 > size)
            return ERR_BUFFER;
        memcpy(buffer + used, network[i].id, length);
        used += length;
        buffer[used++] = '\n';
    }
    buffer[used] = 0;
    return 0;
}

unsigned GetSettings(uint8_t *buffer, int size, int *length)
{
    if (size < (int)sizeof(settings))
        return ERR_BUFFER;
    memcpy(buffer, settings, sizeof(settings));
    *length = sizeof(settings);
    return 0;
}

unsigned SetSettings(const uint8_t *buffer, int length)
{
    if (length != (int)sizeof(settings))
        return ERR_SETTINGS;
    memcpy(settings, buffer, sizeof(settings));
    return 0;
}

/* IEC: the sum of the bytes after SOH through ETX, seven bits; an answer's starts after its STX. */
static uint8_t iecBcc(const uint8_t *data, int length)
{
    uint8_t sum = 0;
    int i;
    for (i = 0; i < length; i++) {
        sum += data[i];
        if (data[i] == 0x01)
            sum = 0;
    }
    return sum & 0x7F;
}

static void iecAnswer(const struct meter *m, const uint8_t *request, int length)
{
    const uint8_t *stx = memchr(request, 0x02, length), *bracket = NULL;
    const char *value = NULL;
    int name = 0;
    if (length >= 2 && request[length - 2] == 0x03 && request[length - 1] == iecBcc(request, length - 1) && stx)
        bracket = memchr(stx, '(', request + length - stx);
    if (bracket)
        name = (int)(bracket - stx - 1);
    if (name == 5 && memcmp(stx + 1, "SNUMB", 5) == 0)
        value = m->sn;
    else if (name == 5 && memcmp(stx + 1, "IDENT", 5) == 0)
        value = m->type;
    if (!value) {
        answer[answerLength++] = 0x15;
        return;
    }
    answer[answerLength++] = 0x02;
    memcpy(answer + answerLength, stx + 1, name);
    answerLength += name;
    answerLength += sprintf((char *)answer + answerLength, "(%s)\x03", value);
    answer[answerLength] = iecBcc(answer + 1, answerLength - 1);
    answerLength++;
}

/* The 0x68 frame: address in BCD, lowest byte first; data bytes carry + 0x33; the sum is mod 256. */
static void toAddress(const char *id, uint8_t *address)
{
    int i;
    for (i = 0; i < 6; i++)
        address[i] = (uint8_t)(((id[10 - 2 * i] - '0') << 4) | (id[11 - 2 * i] - '0'));
}

static uint8_t sum68(const uint8_t *data, int length)
{
    uint8_t sum = 0;
    while (length--)
        sum += *data++;
    return sum;
}

static void frame68Answer(const struct meter *m, const uint8_t *request, int length)
{
    static const uint8_t meterNumber[4] = { 0x02 + 0x33, 0x04 + 0x33, 0x00 + 0x33, 0x04 + 0x33 };
    uint8_t address[6], number[6];
    int i;
    toAddress(m->id, address);
    if (length < 12 || request[0] != 0x68 || request[7] != 0x68 || request[8] != 0x11
        || length != 12 + request[9] || memcmp(request + 1, address, 6) != 0
        || request[length - 2] != sum68(request, length - 2) || request[length - 1] != 0x16)
        return;
    memcpy(answer, request, 8);
    if (request[9] == 4 && memcmp(request + 10, meterNumber, 4) == 0) {
        toAddress(m->sn, number);
        answer[8] = 0x91;
        answer[9] = 10;
        memcpy(answer + 10, meterNumber, 4);
        for (i = 0; i < 6; i++)
            answer[14 + i] = number[i] + 0x33;
    } else {
        answer[8] = 0xD1;
        answer[9] = 1;
        answer[10] = 0x02 + 0x33;
    }
    answerLength = 10 + answer[9];
    answer[answerLength] = sum68(answer, answerLength);
    answer[answerLength + 1] = 0x16;
    answerLength += 2;
}

unsigned Send(const uint8_t *data, int length)
{
    const struct meter *m;
    if (!active)
        return ERR_NOT_ACTIVE;
    if (connected < 0)
        return ERR_NOT_CONNECTED;
    m = &network[connected];
    answerLength = answerRead = 0;
    if (m->protocol == IEC && length > 0 && data[0] == '/')
        iecAnswer(m, data, length);
    else if (m->protocol == FRAME68 && length > 0 && data[0] == 0x68)
        frame68Answer(m, data, length);
    return 0;
}

/* The answer comes over the radio a few bytes at a time. */
unsigned Receive(uint8_t *buffer, int size, int *length)
{
    int count = answerLength - answerRead;
    if (!active)
        return ERR_NOT_ACTIVE;
    if (connected < 0)
        return ERR_NOT_CONNECTED;
    if (count > 8)
        count = 8;
    if (count > size)
        count = size;
    memcpy(buffer, answer + answerRead, count);
    answerRead += count;
    *length = count;
    return 0;
}
