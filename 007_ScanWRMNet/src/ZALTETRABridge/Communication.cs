namespace ZALTETRABridge
{
    public class Communication: ZALTETRA
    {
        public Communication()
        {
            this.Init();
        }

        /// <summary>
        /// FreeDll runs only on explicit disposal, and the finally makes base.Dispose run even if
        /// FreeDll throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                    this.FreeDll();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }


    }
}
