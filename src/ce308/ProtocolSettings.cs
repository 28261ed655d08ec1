/*
 * Flag set in which None is 0, GroupRead 1, Plc 2 and Modem 4, so values combine bitwise.
 */
using System;

namespace ce308
{
    [Flags]
    public enum ProtocolSettings
    {
        None,
        GroupRead,
        Plc,
        Modem = 4
    }
}
