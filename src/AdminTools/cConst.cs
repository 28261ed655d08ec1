/*
 * Declares two enums nested in the partial class cConst: ID gives names to a consecutive run of
 * explicit integer values, and eTimeZones lists time zone names with implicit values.
 */
namespace AdminTools
{
public partial class cConst
{
    /// <summary>
    /// Values run consecutively from 1001337 to 1001353. C# accepts a duplicate explicit value
    /// without error, so two names could silently share one number.
    /// </summary>
    public enum ID {
    CANT_OPEN_SELECTED_EXCEL_FILE = 1001337,
    CANT_START_EXCEL_APP = 1001338,
    SHOW_MESSAGES = 1001339,
    SHOW_MESSAGES_TRUE = 1001340,
    SHOW_MESSAGES_FALSE = 1001341,
    UNABLE_TO_EXECUTE_DEICE_ISNT_SELECT = 1001342,
    ERR_UNSELECTED_DEV_TYPE_CAP = 1001343,
    FIND = 1001344,
    FIND_NEXT = 1001345,
    ENTER_DATA_FOR_SEARCH = 1001346,

    ITEM_COMM_FUNCS = 1001347,
    SORTING = 1001348,
    NONE = 1001349,
    ASCENDING = 1001350,
    DESCENDING = 1001351,
    RADIOMODEM_CE831 = 1001352,
    INCORRECT_NAME=1001353
    };

    public enum eTimeZones
    {
        /// <summary>
        /// With no explicit values, this member is 0 and each later member is one more than the one
        /// before it.
        /// </summary>
        GMT_M12_CHANGE_DATE_MERIDIAN,
        GMT_M11_SAMOA,
        GMT_M10_HAWAII,
        GMT_M09_ALASKA,
        GMT_M08_PACIFIC_STANDARD_TIME,
        GMT_M07_MOUNTAIN_TIME,
        GMT_M06_CDT,
        GMT_M05_EST,
        GMT_M04_ATLANTIC_TIME,
        GMT_M03_BRASILIA,
        GMT_M02_OSCAR,
        GMT_M01_AZORES,
        GMT_LONDON,
        GMT_P01_CET,
        GMT_P02_WET,
        GMT_P03_MINSK,
        GMT_P04_MOSKOW,
        GMT_P05_TASHKENT,
        GMT_P06_EKATERINBURG,
        GMT_P07_OMSK,
        GMT_P08_KRASNOYARSK,
        GMT_P09_IRKUTSK,
        GMT_P10_YAKUTSK,
        GMT_P11_VLADIVOSTOK,
        GMT_P12_MAGADAN,
        /// <summary>
        /// This member is 25, which equals the number of members declared above it.
        /// </summary>
        TIMEZONE_N
    } //enum 

}//cConst
}//namespace
