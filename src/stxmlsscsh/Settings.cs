/*
 * Assigns fixed integer values to error codes and caption identifiers, and lays the four
 * identifier enums end to end in one index range in eCaptions. Each block in eCaptions starts one
 * past the previous block's end, and its size is that enum's N value. The remaining classes are
 * plain field holders for device keys and data descriptions, plus two exception types, one of
 * which carries a numeric error code.
 */
using System;
using System.Xml.Schema;
using System.Windows.Forms;

namespace stxmlsscsh
{
    #region variable types

    #region data captions

    public static partial class cConst
    {
        /// <summary>
        /// Members are numbered by position from 0 to 15, and N is set explicitly to 17. eCaptions
        /// uses N, not the member count, to size the error block.
        /// </summary>
        public enum eErrorsDesc
        {
            // 0
            R_OK,
            ERR_INCORRECT_STRING_ID,
            ERR_UNKNOWN_ERROR_CODE,
            ERR_UNKNOWN_USER_TYPE,
            ERR_XML_FILE_INCORRECT,

            // 5
            ERR_INTERNAL_LIBRARY_ERROR,
            ERR_CANT_LOAD_DEVICE_LIBRARY,
            ERR_ERROR_IN_LOAD_LIBRARY,
            ERR_IMPORT_NO_SUPPORT,
            ERR_CFG_NO_SUPPORT,

            // 10
            ERR_FILE_ACSESS_ERROR,
            ERR_FILE_SIZE_ERROR,
            ERR_INCORRECT_SETTINGS_STRUCT,
            ERR_INCORRECT_FILE_PATH,
            ERR_IMPORT_INFORMATION_MO_SUPPORT,

            // 15
            ERR_INC_CALL_ORDER_FUNK,
            N = 17,
        }

        /// <summary>
        /// Members are numbered by position, and the numbered comments mark every fifth value.
        /// ERR_INC_FILE_EXTENSION is 75 and CRESERV_0 is 76.
        /// </summary>
        public enum eMainCaptions
        {
            // MainCaptions
            EMPTY_ID,

            // 1
            DEVICE_NAME,
            DEVICE_ADRESS,
            DEVICE_OBJECT,
            DEVICE_IDENT,

            // 5
            PAGE_CONFIG,
            PARAMETR,
            DATA_TYPE,
            VALUE_TYPE,
            PERIOD_MEASURMENT,

            // 10
            PERIOD_COUNT,
            MEASURMENT_CHANNEL,
            VALUE_GROUP,
            KDE,
            STATUS,

            // 15
            DATA_STATUS,
            STAT_ABSENT,
            STAT_WAIT,
            STAT_DUBIOUS,
            STAT_CALCULATE,

            // 20
            STAT_INCOMPLETE,
            STAT_MANUAL,
            STAT_INVALID,
            DATE,
            MONTH,

            //25
            YEAR,
            DATE_TIME,
            LIST,
            BOOK,
            EXPORT_IN_MS_EXCEL,

            //30
            INCORRECT_FILE_PATH,
            ERROR,
            FILE,
            DATA_MEAS,
            CONFIGURATION,

            //35
            COMMON,
            FILE_PATH,
            MAX_FILE_SIZE,
            EXPORT_IN_FILE,
            DATA_TABLE,

            //40
            SHOW_DATA_STYLE,
            SHOW_STATUS,
            WIDTH_DATA_COLUMN,
            INFORM_ABOUT_MEAS_CHANNAL,
            DATA_LEGAND,

            //45
            NUMBER_COUNT_AFTER_POINT,
            DATE_TIME_IN_ROW,
            DATE_TIME_IN_COLUMN,
            SHOW_SIGNED_MARKER,
            AUTO_SIZE_COLUMN_ON_TEXT,

            //50
            DATA_COLUMN_WIDTH,
            DATA_COLUMN_PARAMETER_NAME,
            DATA_COLUMN_VALUE_CFG,
            WIDTH_PARAMETER_NAME_COLUMN,
            VERSION,
            
            //55
            BUILD,      
            MANUFACTURER,
            DEVELOPER,
            COK,
            CCANCEL,
            
            //60           
            FACTORY_NUMBER,
            DATA_TIME,
            COLUMN_NAME,
            COLUMN_DESC,
            PAGE,

            //65
            INFORMATION,
            EXPORT_FORMAT,
            ALWAYS_SEANS_ON_NEW_LIST,   
            ALL_IN_ONE_LIST,
            FOR_EACH_DEVICE_NEW_LIST,

            //70
            FOR_EACH_SECTION_NEW_LIST,
            SEANS_DEVIDER,
            EMTY_ROWS_COUNT,   
            ADD_DEVIDER_AS_PUNKT_LINE,
            DEVIDER_LINE_LENGTH,

            //75
            ERR_INC_FILE_EXTENSION,  
            
            //76
            CRESERV_0,
            /// <summary>
            /// Fixing this at CRESERV_0 + 15 gives 91, so N comes out as 92. Inserting a member
            /// above this line shifts every later value and the start of every later block in
            /// eCaptions.
            /// </summary>
            CRESERV_31 = CRESERV_0 + 15,
   
            N,
        }

        /// <summary>
        /// The seven members take the values 0 to 6, but N = 16 sets the block size in eCaptions,
        /// so the block has sixteen slots.
        /// </summary>
        public enum ePeriodTypeDesc
        {
            sekundy,
            minuty,
            chasy,
            sutki,
            mesyacy,
            gody,
            tekuschee_vremya,
            N = 16
        }

        /// <summary>
        /// The nine members take the values 0 to 8, and N = 16 again sets a sixteen-slot block in
        /// eCaptions.
        /// </summary>
        public enum eValueTypeDesc
        {
            mgnovennaya_velichina,
            srednee_za_interval_vremeni,
            maksimum_za_interval_vremeni, 
            minimum_za_interval_vremeni,
            narastayuschim_itogom, 
            velichina_za_interval_vremeni,
            zafiksirovannoe_znachenie, 
            c_nachala_perioda, 
            do_tekuschego_momenta,
            N = 16
        }

        /// <summary>
        /// Each START..END pair is an inclusive range. With the current N values, main captions are
        /// 0 to 91, period types 92 to 107, value types 108 to 123 and errors 124 to 140.
        /// </summary>
        public enum eCaptions
        {
            MAIN_CAPTIONS_START,
            /// <summary>
            /// END is START + N - 1 because the range is inclusive, here 0 + 92 - 1 = 91.
            /// </summary>
            MAIN_CAPTIONS_END   = MAIN_CAPTIONS_START + (int)eMainCaptions.N - 1,

            PERIOD_TYPE_DESC_START = MAIN_CAPTIONS_END + 1,
            PERIOD_TYPE_DESC_END   = PERIOD_TYPE_DESC_START + (int)ePeriodTypeDesc.N - 1,
            
            VALUE_TYPE_DESC_START      = PERIOD_TYPE_DESC_END + 1,
            VALUE_TYPE_DESC_END        = VALUE_TYPE_DESC_START + (int)eValueTypeDesc.N - 1,

            ERROR_DESC_START  =  VALUE_TYPE_DESC_END + 1,
            ERROR_DESC_END  =  ERROR_DESC_START + (int)eErrorsDesc.N - 1,

            /// <summary>
            /// This is one past the last error slot, 140 + 1 = 141, which is the total number of
            /// slots across all four blocks.
            /// </summary>
            CAPTIONS_N = ERROR_DESC_END + 1
        }
    }

    #endregion data captions

    /// <summary>
    /// The error code is an int field, and neither constructor checks it against eErrorsDesc.
    /// Neither constructor passes a message to the base Exception.
    /// </summary>
    public class CustomException : Exception
    {
        public int ErrorCode = (int)cConst.eErrorsDesc.R_OK;

        public CustomException()
        {
            // The field initializer already sets this value, so the parameterless constructor
            // leaves the code at R_OK, which is 0.
            ErrorCode = (int)cConst.eErrorsDesc.R_OK;
        }

        public CustomException(int errorcode)
        {
            ErrorCode = errorcode;
        }
    }

    /// <summary>
    /// DeviceID starts as null and both addresses start at 0 until the caller assigns them.
    /// </summary>
    public class ST_DEVICE_KEY
    {
        public string DeviceID;
        public uint dNetAddress = 0;
        public uint dAddress    = 0;
    }

    /// <summary>
    /// A data item is identified by DataID together with value type, period type and period count,
    /// and the byte fields limit those two types to 0 to 255.
    /// </summary>
    public class mDataInfo
    {
        public int DataID;
        public byte ValueType;
        public byte PeriodType;
        public UInt16 PeriodCount;
    }

    /// <summary>
    /// MCCount and TariffCount start at 0, and the other fields keep their default of 0 until set.
    /// </summary>
    public class mDataDesc
    {
        public int MCCount    = 0;
        public int TariffCount = 0;
        public byte EditType;
        public byte ValueType;
        public byte PeriodType;
        public UInt16 PeriodCount;
    }

    /// <summary>
    /// Carries no error code or message of its own, so callers can tell it apart only by its type.
    /// </summary>
    public class ATFormatException : Exception
    {
        public ATFormatException()
        {
        }
    }

    #endregion
}
