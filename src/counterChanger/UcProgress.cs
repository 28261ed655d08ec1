namespace counterChanger
{
    /// <summary>
    /// Панель хода запроса в окне счетчиков (Platform 1) - та же, что AdminTools.ucProgress_m.
    /// </summary>
    public class UcProgress : AdminTools.ucProgress_m
    {
    }
}
