namespace ZALTETRA.Command
{
    /// <summary>
    /// Команда прибору: страница раздела команд, которую программа выполняет через
    /// ExecuteCommand со значением, введенным пользователем.
    /// </summary>
    public class CommandValue : TreeItem
    {
        public CommandValue(int itemID, int captionID)
        {
            Init(itemID, captionID, true, ItemType.PAGE, SectionType.COMMAND);
        }

        public virtual unsafe void ExecuteCommand(SESSION Session, COMMAND_VALUE* pValue)
        {
        }
    }
}
