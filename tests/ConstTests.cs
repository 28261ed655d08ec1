/*
 * Checks enumeration values in two constant classes. Time-zone members must give their offset in
 * hours once twelve is subtracted. Message identifiers must not repeat. Caption indexes must lie
 * in consecutive blocks that meet end to end.
 */
using System;
using System.Linq;
using Xunit;

namespace AdminTools.Tests
{
    public class ConstTests
    {
        [Fact]
        public void TimeZoneValueMinusTwelveIsTheOffsetInHours()
        {
            // Each zone value is its hour offset plus twelve. GMT_P03_MINSK, for example, must be
            // 15, since 15 - 12 = 3. GMT_P12_MAGADAN is 24, one below TIMEZONE_N at 25.
            Assert.Equal(0, (int)cConst.eTimeZones.GMT_LONDON - 12);
            Assert.Equal(-12, (int)cConst.eTimeZones.GMT_M12_CHANGE_DATE_MERIDIAN - 12);
            Assert.Equal(3, (int)cConst.eTimeZones.GMT_P03_MINSK - 12);
            Assert.Equal(12, (int)cConst.eTimeZones.GMT_P12_MAGADAN - 12);
            Assert.Equal(25, (int)cConst.eTimeZones.TIMEZONE_N);
        }

        [Fact]
        public void MessageIdsAreDistinct()
        {
            // Enum.GetValues returns one entry per member, with duplicated values included, so a
            // smaller Distinct count means two identifiers share a number.
            int[] ids = (int[])Enum.GetValues(typeof(cConst.ID));
            Assert.Equal(ids.Length, ids.Distinct().Count());
        }

        [Fact]
        public void CaptionBlocksLieEndToEndAsTheirSizesSay()
        {
            // Each block starts one after the previous one ends: main captions end at 91 with N
            // one past that, and period descriptions take 92..107. Value descriptions take
            // 108..123, errors take 124..140, and CAPTIONS_N is 141, the total.
            Assert.Equal(76, (int)stxmlsscsh.cConst.eMainCaptions.CRESERV_0);
            Assert.Equal(92, (int)stxmlsscsh.cConst.eMainCaptions.N);
            Assert.Equal(91, (int)stxmlsscsh.cConst.eCaptions.MAIN_CAPTIONS_END);
            Assert.Equal(92, (int)stxmlsscsh.cConst.eCaptions.PERIOD_TYPE_DESC_START);
            Assert.Equal(107, (int)stxmlsscsh.cConst.eCaptions.PERIOD_TYPE_DESC_END);
            Assert.Equal(108, (int)stxmlsscsh.cConst.eCaptions.VALUE_TYPE_DESC_START);
            Assert.Equal(123, (int)stxmlsscsh.cConst.eCaptions.VALUE_TYPE_DESC_END);
            Assert.Equal(124, (int)stxmlsscsh.cConst.eCaptions.ERROR_DESC_START);
            Assert.Equal(140, (int)stxmlsscsh.cConst.eCaptions.ERROR_DESC_END);
            Assert.Equal(141, (int)stxmlsscsh.cConst.eCaptions.CAPTIONS_N);
        }
    }
}
