/*
 * Stand-in for the protocol DLL (uspdproto.dll) between a concentrator's device DLL and the
 * communication channel: it takes its setting and the channel (SetCommChan), and tells the device
 * DLL whether the device at an address can be reached (IsConnected). It exports only the functions
 * AdminTools.cSetting calls.
 */
#include <stdio.h>

enum { ERR_NO_CHANNEL = 201 };

static char setting[128];
static int (*channelConnected)(unsigned address);

const char *GetErrorDescription(unsigned code)
{
    return code == ERR_NO_CHANNEL ? "Протоколу не задан канал связи" : NULL;
}

int SetSetting(const char *value)
{
    snprintf(setting, sizeof(setting), "%s", value ? value : "");
    return 0;
}

int SetCommChan(int (*connectedFn)(unsigned address))
{
    channelConnected = connectedFn;
    return connectedFn ? 0 : ERR_NO_CHANNEL;
}

int IsConnected(unsigned address) { return channelConnected && channelConnected(address); }
