namespace v1
{
    // модель прибора: значение MODEL() без изменений
    class InfoMODEL : InfoItemSimple
    {
        public InfoMODEL(int captionID, string param, string obis) : base(captionID, param, obis)
        {
        }
    }

    // абонент: значение SUBSC() без изменений
    class Info_SUBSC : InfoItemSimple
    {
        public Info_SUBSC(int captionID, string param) : base(captionID, param, "")
        {
        }
    }
}
