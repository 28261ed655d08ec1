/*
 * An information item that shows a serial number taken from the results of a group read.
 * GetReadParam hands the item's request string to Info.GetInformation, which sends it.
 * SetReadParam then looks up the answer in Prot.dll.groupValues under the request with "()"
 * removed. It writes either the full number, its last nine characters or a caption text, depending
 * on the number's form and on techNumb.
 */
using System;
using System.Security.Permissions;
using System.Security;
using System.Data.Common;
using System.Data.SqlClient;
using System.Windows.Forms;

using ZALTETRA;
using ZALTETRA.Information;
using ce308;



namespace v1
{
    class InfoSnumb : InfoItem
    {
        string param;       // параметр запроса
        string obis;        // ид запроса
        string testText;
        bool techNumb;

        public InfoSnumb(int captionID, string param, string obis, string testText, bool techNumb)
            : base(captionID)
        {
            this.param = param;
            this.obis = obis;
            this.testText = testText;
            this.techNumb = techNumb;
        }

        public InfoSnumb(int captionID, string param, string obis, bool techNumb)
            : this(captionID, param, obis, "", techNumb)
        {
        }

        enum SnumbsLength
        {
            SnNumberIsUncorrect = 0,
            SnNumberIsTotalFor9 = 1,
            SnNumberIsTechnical12 = 2
        }

        /// <summary>
        /// Numbers shorter than 9 characters are rated Uncorrect; otherwise the three characters
        /// starting nine from the end are parsed. For a 12-character value whose characters 3 to 5
        /// read 100, len-9 is 3, val is 100 and the result is TotalFor9. A value of 500 there gives
        /// Technical12, and non-numeric characters give Uncorrect.
        /// </summary>
        static SnumbsLength SnNumberCount(string snumb)
        {
            int len = snumb.Length;
            if (len < 9)
                return SnumbsLength.SnNumberIsUncorrect;

            int val = 0;
            if (!int.TryParse(snumb.Substring(len - 9, 3), out val))
                return SnumbsLength.SnNumberIsUncorrect;

            if (val >= 90 && val <= 127)
                return SnumbsLength.SnNumberIsTotalFor9;
            else
                return SnumbsLength.SnNumberIsTechnical12;
        }

        // возвращ часть номера из 9 цифр, если нет то вернут номер который задан
        public static string GetSnumbPart(string snumb)
        {
            if (SnNumberCount(snumb) != SnumbsLength.SnNumberIsTotalFor9)
                return snumb;

            // Keeps the last nine characters. Every other form is returned unchanged.
            return snumb.Substring(snumb.Length - 9);
        }

        public static string GetTechPart(string snumb)
        {
            if (SnNumberCount(snumb) != SnumbsLength.SnNumberIsTechnical12)
                return snumb;

            return Tools.GetCaption(7599);
        }


        #region  abstract func
        // должна вернуть запрос
        public override void GetReadParam(out string val)
        {
            val = this.param;
        }

        // устанавливаем данные в буфер который проверит конфигуратор 
        public override bool SetReadParam(IntPtr pDesc)
        {
            string[] strings = null;
            // A missing entry returns false without writing to pDesc.
            if (!Prot.dll.groupValues.TryGetValue(param.Replace("()", ""), out strings)) return false;

            string snumb;
            // An empty answer becomes an empty string, which SnNumberCount rates Uncorrect, so an
            // empty text is written.
            if (strings.Length == 0)
                snumb = "";
            else
                snumb = strings[0];


            string shown;
            // With techNumb, a Technical12 number is replaced by a caption text and any other
            // number is shown in full. Without techNumb, a TotalFor9 number is cut to its last
            // nine characters.
            if (techNumb)
            {
                if (SnNumberCount(snumb) == SnumbsLength.SnNumberIsTechnical12)
                    shown = Tools.GetCaption(7599);
                else
                    shown = snumb;
            }
            else
                shown = GetSnumbPart(snumb);

            Tools.StrToWchar(shown, pDesc);
            return true;
        }
        #endregion  abstract func
    }
}
