/*
 * Stand-in for ce308prot.dll, the native protocol library that ce308.Protocol loads, with one
 * simulated meter behind each session address. It exports only the functions ce308.Protocol takes.
 * Every function but GetErrorDescription and GetSetting returns an error code, 0 for success.
 *
 * IEC side: text requests "NAME()" (read) and "NAME(value)" (write, only in a session opened for
 * writing), several in one request for a group read; the answer is "NAME(value)..." or "(ERRnn)".
 * WATCH is the clock ("hh:mm:ss,w,dd.mm.yy"), CTIME(n) corrects it by n seconds, JRCNT(n) and
 * JREVT(n,i) give the number of events of journal n and event i (oldest first), QVnnn the value of
 * measuring channel nnn. Every other name is a parameter of the meter with one or more values
 * "NAME(a)(b)": read gives them, write stores them.
 * DLMS side: the clock (class 8, 0.0.1.0.0.255, attribute 2) read and written, instantaneous
 * registers (class 3, 1.0.C.7.0.255) computed from the meter's phases and energy registers
 * (1.0.C.8.T.255, C 1-4 = A+, A-, R+, R-, T tariff, 0 the sum) that grow with its power and time.
 * Setting or correcting the clock and writing a parameter add an event to the meter's journals.
 */
#include <math.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

enum { ERR_NO_SESSION = 1, ERR_BUFFER, ERR_ANSWER, ERR_OBJECT, ERR_DATA };

#define MAX_METERS 8
#define MAX_PARAMS 160
#define MAX_EVENTS 256

struct param { char name[8]; char value[128]; };
struct event { time_t t; int log; int number; int code; char value[64]; };

static struct meter {
    intptr_t address;
    int used, iecMode, dlmsOpen;
    long clockOffset;
    double u[3], i[3], phi[3], freq;
    double energy[4][5];    /* Wh by channel A+, A-, R+, R- and tariff (0 - sum) */
    time_t energyTime;
    struct param params[MAX_PARAMS];
    int paramCount;
    struct event events[MAX_EVENTS];
    int eventCount, eventNumber;
    char answer[4096];
    int answerLength;
    uint8_t data[64];
    int dataLength;
} meters[MAX_METERS];

static int channel_value(struct meter *m, int code, double *value);

const char *GetErrorDescription(unsigned code)
{
    switch (code) {
    case ERR_NO_SESSION: return "Session is not open";
    case ERR_BUFFER: return "Buffer is too small";
    case ERR_ANSWER: return "No answer";
    case ERR_OBJECT: return "Object is not available";
    case ERR_DATA: return "Wrong data";
    default: return "Unknown error";
    }
}

/* ProtocolSettings: group read. */
int GetSetting(void)
{
    return 1;
}

static struct param *find_param(struct meter *m, const char *name)
{
    for (int k = 0; k < m->paramCount; k++)
        if (strcmp(m->params[k].name, name) == 0)
            return &m->params[k];
    return NULL;
}

static void set_param(struct meter *m, const char *name, const char *value)
{
    struct param *p = find_param(m, name);
    if (!p && m->paramCount < MAX_PARAMS) {
        p = &m->params[m->paramCount++];
        snprintf(p->name, sizeof p->name, "%s", name);
    }
    if (p)
        snprintf(p->value, sizeof p->value, "%s", value);
}

static struct meter *find_meter(intptr_t address)
{
    for (int k = 0; k < MAX_METERS; k++)
        if (meters[k].used && meters[k].address == address)
            return &meters[k];
    for (int k = 0; k < MAX_METERS; k++) {
        struct meter *m = &meters[k];
        if (m->used)
            continue;
        char text[32];
        memset(m, 0, sizeof *m);
        m->used = 1;
        m->address = address;
        /* Odd addresses: a 208 with a 9-digit number; even: a 308 with a technical number. */
        if (address % 2) {
            snprintf(text, sizeof text, "009%09ld", 110000000L + (long)address);
            set_param(m, "MODEL", "CE208");
        } else {
            snprintf(text, sizeof text, "009%09ld", 700000000L + (long)address);
            set_param(m, "MODEL", "CE308");
        }
        set_param(m, "SNUMB", text);
        set_param(m, "FWDAT", "01.03.24");
        set_param(m, "ID_FW", "4.2");
        set_param(m, "SCSD_", "0");
        set_param(m, "SUBSC", "");
        set_param(m, "CMDCT", "0");
        /* Settings pages: modes, tariffs, day types, limits, calibration, DLMS protocol. */
        set_param(m, "MDENR", "1)(1)(0)(1)(0)(0)(3");
        set_param(m, "MDENRP", "1)(1)(0)(1)(0)(0)(3");
        set_param(m, "CTE", "5000)(4000)(3000)(2000)(0)(0)(0)(0");
        set_param(m, "CTEP", "5500)(4500)(3500)(2500)(0)(0)(0)(0");
        set_param(m, "CEN", "1000)(500");
        set_param(m, "CENP", "1100)(550");
        set_param(m, "CCDUS", "0)(1)(0");
        set_param(m, "UMAX_", "253.0");
        set_param(m, "UMIN_", "207.0");
        set_param(m, "QUART", "0.25");
        set_param(m, "LGAIN", "1.0)(1.0)(1.0");
        set_param(m, "UGAIN", "1.002)(0.998)(1.001");
        set_param(m, "IGAIN", "0.999)(1.001)(1.0");
        set_param(m, "LPHI_", "0.0)(0.0)(0.0");
        set_param(m, "LOFFS", "0.0)(0.0)(0.0");
        set_param(m, "ROFFS", "0.0)(0.0)(0.0");
        set_param(m, "PRDLM", "0");
        set_param(m, "TODLM", "30");
        for (int ph = 0; ph < 3; ph++) {
            m->u[ph] = 229.0 + ph + 0.1 * (double)address;
            m->i[ph] = 5.0 + 0.5 * ph;
            m->phi[ph] = 0.3 + 0.05 * ph;
        }
        m->freq = 50.0;
        m->energy[0][1] = 1200000.0 + 1000.0 * (double)address;
        m->energy[0][2] = 400000.0;
        m->energy[2][1] = 300000.0;
        m->energy[0][0] = m->energy[0][1] + m->energy[0][2];
        m->energy[2][0] = m->energy[2][1];
        m->energyTime = time(NULL);
        return m;
    }
    return NULL;
}

static time_t meter_time(struct meter *m)
{
    return time(NULL) + m->clockOffset;
}

static void add_event(struct meter *m, int log, int code, const char *value)
{
    if (m->eventCount == MAX_EVENTS)
        return;
    struct event *e = &m->events[m->eventCount++];
    e->t = meter_time(m);
    e->log = log;
    e->number = ++m->eventNumber;
    e->code = code;
    snprintf(e->value, sizeof e->value, "%s", value);
}

/* Journals: 20 setting the time, 21 correcting it, 31 writing, 56 all of them. */
static void log_event(struct meter *m, int log, int code, const char *value)
{
    add_event(m, log, code, value);
    add_event(m, 56, code, value);
}

static void set_clock(struct meter *m, struct tm *tm)
{
    tm->tm_isdst = -1;
    m->clockOffset = (long)(mktime(tm) - time(NULL));
    char text[32];
    strftime(text, sizeof text, "%H:%M:%S %d.%m.%y", tm);
    log_event(m, 20, 10, text);
}

static int answer(struct meter *m, const char *format, ...)
    __attribute__((format(printf, 2, 3)));

static int answer(struct meter *m, const char *format, ...)
{
    va_list args;
    va_start(args, format);
    int room = (int)sizeof m->answer - m->answerLength;
    int n = vsnprintf(m->answer + m->answerLength, room, format, args);
    va_end(args);
    if (n >= room)
        return ERR_BUFFER;
    m->answerLength += n;
    return 0;
}

static int error(struct meter *m, int code)
{
    m->answerLength = 0;
    return answer(m, "(ERR%02d)", code);
}

/* One request item: name and arguments. */
static int command(struct meter *m, const char *name, const char *args)
{
    time_t now = meter_time(m);
    struct tm tm = *localtime(&now);

    if (strcmp(name, "JRCNT") == 0 || strcmp(name, "JREVT") == 0) {
        int log = -1, index = -1, count = 0;
        sscanf(args, "%d,%d", &log, &index);
        for (int k = 0; k < m->eventCount; k++) {
            struct event *e = &m->events[k];
            if (e->log != log)
                continue;
            if (count++ == index) {
                struct tm et = *localtime(&e->t);
                char when[32];
                strftime(when, sizeof when, "%d.%m.%y,%H:%M:%S", &et);
                return answer(m, "%s(%s,%d,%d,%s)", name, when, e->number, e->code, e->value);
            }
        }
        if (index >= 0)
            return error(m, 1);
        return answer(m, "%s(%d)", name, count);
    }

    double value;
    if (strncmp(name, "QV", 2) == 0 && *args == 0) {
        if (channel_value(m, atoi(name + 2), &value))
            return error(m, 1);
        return answer(m, "%s(%.3f)", name, value);
    }

    if (*args == 0) {
        if (strcmp(name, "WATCH") == 0)
            return answer(m, "WATCH(%02d:%02d:%02d,%d,%02d.%02d.%02d)", tm.tm_hour, tm.tm_min, tm.tm_sec,
                          tm.tm_wday == 0 ? 7 : tm.tm_wday, tm.tm_mday, tm.tm_mon + 1, tm.tm_year % 100);
        struct param *p = find_param(m, name);
        if (!p)
            return error(m, 1);
        return answer(m, "%s(%s)", name, p->value);
    }

    if (m->iecMode != 2)
        return error(m, 2);
    char text[160];
    if (strcmp(name, "WATCH") == 0) {
        int h, mi, s, w, d, mo, y;
        if (sscanf(args, "%d:%d:%d,%d,%d.%d.%d", &h, &mi, &s, &w, &d, &mo, &y) != 7)
            return error(m, 3);
        struct tm set = { .tm_sec = s, .tm_min = mi, .tm_hour = h, .tm_mday = d, .tm_mon = mo - 1, .tm_year = y + 100 };
        set_clock(m, &set);
    } else if (strcmp(name, "CTIME") == 0) {
        long seconds = strtol(args, NULL, 10);
        m->clockOffset += seconds;
        snprintf(text, sizeof text, "%ld", labs(seconds));
        log_event(m, 21, 122, text);
    } else {
        set_param(m, name, args);
        snprintf(text, sizeof text, "%.7s=%.150s", name, args);
        for (char *c = text; *c; c++)
            if (*c == '(' || *c == ')')
                *c = ' ';
        log_event(m, 31, 5, text);
    }
    return answer(m, "\x06");
}

/* Session: mode 0 closes it, 1 opens it for reading, 2 for reading and writing. */
unsigned SetCommunications(intptr_t address, int mode)
{
    struct meter *m = find_meter(address);
    if (!m)
        return ERR_ANSWER;
    m->iecMode = mode;
    return 0;
}

unsigned SendPackage(intptr_t address, const char *data, int length)
{
    struct meter *m = find_meter(address);
    if (!m)
        return ERR_ANSWER;
    if (!m->iecMode)
        return ERR_NO_SESSION;
    char request[1024];
    if (length >= (int)sizeof request)
        return ERR_BUFFER;
    memcpy(request, data, length);
    request[length] = 0;

    m->answerLength = 0;
    for (char *p = request; *p;) {
        char *open = strchr(p, '('), *close = open ? strchr(open, ')') : NULL;
        if (!close)
            return error(m, 3);
        while (close[1] == '(' && strchr(close + 1, ')'))
            close = strchr(close + 1, ')');
        *open = *close = 0;
        int code = command(m, p, open + 1);
        if (code)
            return code;
        if (m->answer[0] == '(')
            break;
        p = close + 1;
    }
    return 0;
}

unsigned GetPackage(intptr_t address, char *buffer, int size, int *length)
{
    struct meter *m = find_meter(address);
    if (!m)
        return ERR_ANSWER;
    if (m->answerLength > size)
        return ERR_BUFFER;
    memcpy(buffer, m->answer, m->answerLength);
    *length = m->answerLength;
    m->answerLength = 0;
    return 0;
}

static unsigned dlms_session(intptr_t address, int open)
{
    struct meter *m = find_meter(address);
    if (!m)
        return ERR_ANSWER;
    m->dlmsOpen = open;
    return 0;
}

unsigned DLMS_OpenSession(intptr_t address)
{
    return dlms_session(address, 1);
}

unsigned DLMS_CloseSession(intptr_t address)
{
    return dlms_session(address, 0);
}

/* The meter of an open DLMS session. */
static unsigned dlms_meter(intptr_t address, struct meter **m)
{
    *m = find_meter(address);
    if (!*m)
        return ERR_ANSWER;
    return (*m)->dlmsOpen ? 0 : ERR_NO_SESSION;
}

static const uint8_t clockObis[6] = { 0, 0, 1, 0, 0, 255 };

/* Quantity kind (OBIS C of the sum: 1 P+, 2 P-, 3 Q+, 4 Q-, 9 S, 11 I, 12 U, 13 PF, 14 f, 81 the
   angle between U and I, 82 the angle of U) of phase 0-2, or of all phases with phase -1. */
static int quantity(struct meter *m, int kind, int phase, double *value)
{
    double total = 0;
    for (int ph = 0; ph < 3; ph++) {
        if (phase >= 0 && ph != phase)
            continue;
        double u = m->u[ph], i = m->i[ph], phi = m->phi[ph];
        switch (kind) {
        case 1: total += u * i * cos(phi); break;
        case 2: case 4: break;
        case 3: total += u * i * sin(phi); break;
        case 9: total += u * i; break;
        case 11: total += i; break;
        case 12: total += u / (phase >= 0 ? 1 : 3); break;
        case 13: total += cos(phi) / (phase >= 0 ? 1 : 3); break;
        case 14: total = m->freq; break;
        case 81: total = phi * 180 / M_PI; break;
        case 82: total = 120.0 * ph; break;
        case 91: total = 0; break;
        default: return ERR_OBJECT;
        }
    }
    *value = total;
    return 0;
}

/* Register 1.0.C.7.0.255: phases 1-3 at C+20, C+40, C+60. */
static int register_value(struct meter *m, int c, double *value)
{
    int phase = c > 20 && c < 80 ? (c - 1) / 20 - 1 : -1;
    return quantity(m, phase >= 0 ? c - 20 * (phase + 1) : c, phase, value);
}

/* Measuring channel by its code: the sum, then phases 1-3. */
static int channel_value(struct meter *m, int code, double *value)
{
    static const struct { int first, kind; } channels[] = {
        { 6, 9 }, { 10, 1 }, { 14, 3 }, { 22, 13 }, { 26, 12 }, { 33, 11 }, { 36, 81 }, { 237, 82 },
    };
    for (int k = 0; k < (int)(sizeof channels / sizeof channels[0]); k++)
        if (code >= channels[k].first && code <= channels[k].first + 3)
            return quantity(m, channels[k].kind, code - channels[k].first - 1, value);
    if (code == 40)
        return quantity(m, 14, -1, value);
    return ERR_OBJECT;
}

/* Energy grows with P+ and Q+ in tariff 1 (7:00-23:00 meter time) or 2. */
static void update_energy(struct meter *m)
{
    time_t now = time(NULL), t = meter_time(m);
    double p, q, hours = difftime(now, m->energyTime) / 3600;
    int tariff = localtime(&t)->tm_hour >= 7 && localtime(&t)->tm_hour < 23 ? 1 : 2;
    quantity(m, 1, -1, &p);
    quantity(m, 3, -1, &q);
    m->energy[0][0] += p * hours;
    m->energy[0][tariff] += p * hours;
    m->energy[2][0] += q * hours;
    m->energy[2][tariff] += q * hours;
    m->energyTime = now;
}

unsigned DLMS_SendGetData(intptr_t address, const uint8_t *obis, uint8_t ic, uint8_t attr, uint8_t selector)
{
    struct meter *m;
    unsigned code = dlms_meter(address, &m);
    if (code)
        return code;
    if (ic == 8 && attr == 2 && memcmp(obis, clockObis, 6) == 0) {
        time_t now = meter_time(m);
        struct tm tm = *localtime(&now);
        int year = tm.tm_year + 1900;
        uint8_t v[] = { 9, 12, (uint8_t)(year >> 8), (uint8_t)year, (uint8_t)(tm.tm_mon + 1), (uint8_t)tm.tm_mday,
                        (uint8_t)(tm.tm_wday == 0 ? 7 : tm.tm_wday), (uint8_t)tm.tm_hour, (uint8_t)tm.tm_min,
                        (uint8_t)tm.tm_sec, 0, 0x80, 0, 0 };
        memcpy(m->data, v, sizeof v);
        m->dataLength = sizeof v;
        return 0;
    }
    double value;
    int scaler;
    if (ic != 3 || obis[0] != 1 || obis[5] != 255)
        return ERR_OBJECT;
    if (obis[3] == 7 && obis[4] == 0 && register_value(m, obis[2], &value) == 0)
        scaler = -3;
    else if (obis[3] == 8 && obis[2] >= 1 && obis[2] <= 4 && obis[4] <= 4) {
        update_energy(m);
        value = m->energy[obis[2] - 1][obis[4]];
        scaler = -1;
    } else
        return ERR_OBJECT;
    if (attr == 3) {
        /* scaler_unit: structure { int8 scaler, enum unit } */
        uint8_t d[] = { 2, 2, 15, (uint8_t)(int8_t)scaler, 22, obis[3] == 8 ? 30 : 27 };
        memcpy(m->data, d, sizeof d);
        m->dataLength = sizeof d;
        return 0;
    }
    if (attr != 2)
        return ERR_OBJECT;
    /* int64 in units of 10^scaler */
    int64_t v = llround(value * pow(10, -scaler));
    m->data[0] = 20;
    for (int k = 0; k < 8; k++)
        m->data[1 + k] = (uint8_t)(v >> (56 - 8 * k));
    m->dataLength = 9;
    return 0;
}

unsigned DLMS_GetData(intptr_t address, uint8_t *buffer, int size, int *length)
{
    struct meter *m;
    unsigned code = dlms_meter(address, &m);
    if (code)
        return code;
    if (m->dataLength > size)
        return ERR_BUFFER;
    memcpy(buffer, m->data, m->dataLength);
    *length = m->dataLength;
    return 0;
}

unsigned DLMS_SetData(intptr_t address, const uint8_t *obis, uint8_t ic, uint8_t attr, uint8_t selector, const uint8_t *data)
{
    struct meter *m;
    unsigned code = dlms_meter(address, &m);
    if (code)
        return code;
    if (ic == 8 && attr == 2 && memcmp(obis, clockObis, 6) == 0) {
        if (data[0] != 9 || data[1] != 12)
            return ERR_DATA;
        const uint8_t *v = data + 2;
        struct tm set = { .tm_sec = v[7], .tm_min = v[6], .tm_hour = v[5], .tm_mday = v[3], .tm_mon = v[2] - 1,
                          .tm_year = v[0] * 256 + v[1] - 1900 };
        set_clock(m, &set);
        return 0;
    }
    return ERR_OBJECT;
}
