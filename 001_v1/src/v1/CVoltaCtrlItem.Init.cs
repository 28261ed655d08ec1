namespace v1
{
    internal partial class CVoltaCtrlItem
    {
        void InitBuff()
        {
        }
    }
}
