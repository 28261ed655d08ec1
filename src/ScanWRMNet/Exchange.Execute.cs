using ZALTETRA_Protocols;

namespace ScanWRMNet
{
    abstract partial class Exchange
    {
        /// <summary>
        /// Один шаг обмена: запрос GetSendData() отправляется до Request раз, пока ответ не собран
        /// (IsAllResive). Начало ответа ждем Time мс, продолжение - WaitAfterResive мс. Ответ
        /// разбирает протокол (ParseAnswer): он задает SN, MeterType и IsEndExch.
        /// </summary>
        protected void Execute()
        {
            bool isAnswer = false;
            for (int i = 0; (i < Request) && !isAnswer && !IsStop; i++)
            {
                receiveBytes.Clear();
                comm.Send(GetSendData());
                Timer timer = new Timer();
                int wait = Time;
                while (!isAnswer && !IsStop && !timer.IsElapsed(wait))
                {
                    byte[] bytes = comm.Receive();
                    if (bytes.Length == 0)
                    {
                        System.Threading.Thread.Sleep(10);
                        continue;
                    }
                    receiveBytes.AddRange(bytes);
                    isAnswer = IsAllResive();
                    timer.Restart();
                    wait = WaitAfterResive;
                }
            }
            if (!isAnswer)
            {
                receiveBytes.Clear();
            }
            ParseAnswer();
        }

        /// <summary>
        /// Разбор ответа из receiveBytes (пустого, если ответа нет).
        /// </summary>
        protected abstract void ParseAnswer();
    }
}
