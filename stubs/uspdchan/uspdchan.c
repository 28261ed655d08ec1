/*
 * Stand-in for the communication channel DLL (uspdchan.dll) through which AdminTools reaches a
 * data concentrator: it takes its setting (SetSetting), opens and closes (Open / Close / IsOpen)
 * and connects to one device address at a time (Connect / IsConnected). It exports only the
 * functions AdminTools.cSetting calls; each returns an error code, 0 for success.
 */
#include <stdio.h>

enum { ERR_NOT_SET = 301, ERR_NOT_OPEN };

static char setting[128];
static int open;
static long connected = -1;

const char *GetErrorDescription(unsigned code)
{
    switch (code) {
    case ERR_NOT_SET: return "Канал связи не настроен";
    case ERR_NOT_OPEN: return "Канал связи не открыт";
    default: return NULL;
    }
}

int SetSetting(const char *value)
{
    snprintf(setting, sizeof(setting), "%s", value ? value : "");
    return 0;
}

int Open(void)
{
    if (!setting[0]) return ERR_NOT_SET;
    open = 1;
    return 0;
}

int Close(void)
{
    open = 0;
    connected = -1;
    return 0;
}

int IsOpen(void) { return open; }

int Connect(int connect, unsigned address)
{
    if (!open) return ERR_NOT_OPEN;
    connected = connect ? (long)address : -1;
    return 0;
}

int IsConnected(unsigned address) { return open && connected == (long)address; }
