namespace AdminTools
{
    /// <summary>
    /// Отчет по сети: обработчики его линейки прогресса.
    /// </summary>
    public static class cReport
    {
        public delegate void dlgNetReportInitProgres(int maxValue);

        public delegate void dlgNetReportProgresAddValue(int value);
    }
}
