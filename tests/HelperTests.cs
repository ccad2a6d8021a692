/*
 * Checks Helper's request-signing helpers, its refusal of bad keys, and the loading of postcode
 * areas from a four-sheet workbook. The workbook test writes a real file at Helper's own path and
 * reads the static PostAreaDic afterwards.
 */
using System;
using System.IO;
using System.Text;
using NPOI.HSSF.UserModel;
using Xunit;

namespace JSON.GTA.Logistics.CDEK.Tests
{
    public class HelperTests
    {
        [Fact]
        public void SignsRequestsWithMd5AndUtcDate()
        {
            // The expected hash is the standard lower-case hex MD5 of "abc", and the date format
            // is yyyy-MM-ddTHH:mm:ss with no zone suffix.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Helper.GenMD5("abc", Encoding.UTF8));
            Assert.Equal("2026-12-03T08:05:09", Helper.DateUtcTostring(new DateTime(2026, 12, 3, 8, 5, 9)));
        }

        [Fact]
        public void RefusesWrongAndEmptyCdekKey()
        {
            Assert.False(Helper.MathCDEK_Key("wrong-key"));
            Assert.False(Helper.MathCDEK_Key(string.Empty));
        }

        [Fact]
        public void ReadsPostAreasFromTheFourSheets()
        {
            // Each array is one sheet, and its position (1 to 4) is the area number its postcodes
            // are expected to map to.
            var sheets = new[]
            {
                new double[] { 101000, 102000, 99999, 103000 },
                new double[] { 190000, 101000 },
                new double[] { 300000 },
                new double[] { 400000 }
            };
            var workBook = new HSSFWorkbook();
            foreach (var postcodes in sheets)
            {
                var sheet = workBook.CreateSheet();
                // Row 0 is a header and the postcodes go in the second column (index 1), which is
                // where GetRusCitiesPostcode is expected to read.
                sheet.CreateRow(0).CreateCell(1).SetCellValue("Postcode");
                for (var i = 0; i < postcodes.Length; i++)
                {
                    sheet.CreateRow(i + 1).CreateCell(1).SetCellValue(postcodes[i]);
                }
            }
            var path = Helper.GetPostAreaExcel();
            using (var stream = new FileStream(path, FileMode.Create))
            {
                workBook.Write(stream);
            }
            try
            {
                // The workbook stays open for writing elsewhere, as in a spreadsheet program.
                using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
                {
                    // The outer handle holds write access and shares only reading, so this call
                    // passes only if Helper opens the file read-only with a share mode that allows
                    // writers.
                    Helper.GetRusCitiesPostcode();
                }
            }
            finally
            {
                File.Delete(path);
            }

            // Five keys means 99999 and 103000 from sheet one are not entries, and 101000 stays in
            // area 1 even though sheet two also lists it.
            Assert.Equal(5, Helper.PostAreaDic.Count);
            Assert.Equal(1, Helper.PostAreaDic[101000]);
            Assert.Equal(1, Helper.PostAreaDic[102000]);
            Assert.Equal(2, Helper.PostAreaDic[190000]);
            Assert.Equal(3, Helper.PostAreaDic[300000]);
            Assert.Equal(4, Helper.PostAreaDic[400000]);
        }
    }
}
