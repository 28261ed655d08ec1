namespace ce308
{
    // протокол обмена с прибором: BLANCK - текстовые команды МЭК, DLMS - объекты OBIS
    public enum ProtocolTypes
    {
        BLANCK,
        DLMS,
        ptGsm
    }
}
