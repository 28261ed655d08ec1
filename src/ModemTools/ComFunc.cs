namespace ModemTools
{
    public static class ComFunc
    {
        /// <summary>
        /// Индекс первого вхождения pat в data[0..len) или -1.
        /// </summary>
        public static int IndexOf(char[] data, int len, string pat)
        {
            return new string(data, 0, len).IndexOf(pat, System.StringComparison.Ordinal);
        }
    }
}
