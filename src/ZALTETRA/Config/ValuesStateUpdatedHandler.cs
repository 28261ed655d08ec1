/*
 * Callback signature reporting updated values for one config, group and parameter ID.
 */
namespace ZALTETRA.Config
{
    using System;
    using System.Collections.Generic;

    public unsafe delegate void ValuesStateUpdatedHandler(object sender, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, ZALTETRA.REFRESH_VIEW* pView);
}
