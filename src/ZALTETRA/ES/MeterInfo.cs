namespace ZALTETRA.ES
{
    /// <summary>
    /// Информационные тексты прибора (адреса, заводские номера), которые держит Protocol.Info.
    /// </summary>
    public class MeterInfo
    {
    }
}
