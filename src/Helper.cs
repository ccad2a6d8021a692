/*
 * Static support for the carrier plug-in: it reads and checks stored credentials and prompts for
 * login when they are incomplete. It also holds the endpoint addresses and the accepted key list,
 * loads a postcode-to-zone table from a spreadsheet beside the assembly, and formats the timestamp
 * and MD5 values used to sign print requests. Credentials are a three-element array in the order
 * account, password, key, as saved by LoginWindow; the print code reads positions 0 and 1, and
 * ValidationLogin requires all three. PostAreaDic is shared static state, cleared and refilled by
 * GetRusCitiesPostcode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using JSON.GTA.ControlLibrary;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace JSON.GTA.Logistics.CDEK
{
    public static class Helper
    {
        /// <summary>
        /// Returns true at once when all three stored values are non-blank. Otherwise it shows the
        /// modal login window and returns whether the user completed it, which also saves the new
        /// credentials.
        /// </summary>
        public static bool ValidationLogin()
        {
            var result = CusIdAndToken();
            if (result != null && result.Length == 3 && !string.IsNullOrWhiteSpace(result[0]) && !string.IsNullOrWhiteSpace(result[1]) && !string.IsNullOrWhiteSpace(result[2]))
            {
                return true;
            }
            return LoginWindow.ShowWindow();
        }

        public static string[] CusIdAndToken()
        {
            return LogisticsClientHelper.Read(LogisticsCompany.YouZheng);
        }

        public static readonly string SubmitUrl = "http://gw.edostavka.ru:11443/new_orders.php";
        
        public static readonly string PrintUrl = "http://www.edostavka.ru/orders_print.php";

        /// <summary>
        /// Spreadsheet paths are resolved against the folder of the running assembly, not the
        /// current working directory.
        /// </summary>
        public static string GetdataExcel()
        {
            return Path.Combine(GetDirectoryName(), "City_RUS.xls");
        }
        public static string GetPostAreaExcel()
        {
            return Path.Combine(GetDirectoryName(), "Post_Area.xls");
        }
        private static string GetDirectoryName()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
        /// <summary>
        /// These are the accepted values for the third credential, and MathCDEK_Key compares user
        /// input against them.
        /// </summary>
        public static string[] CDEKKeys = new string[]
        {
            "KEY_PLACEHOLDER_01",
"KEY_PLACEHOLDER_02",
"KEY_PLACEHOLDER_03",
"KEY_PLACEHOLDER_04",
"KEY_PLACEHOLDER_05",
"KEY_PLACEHOLDER_06",
"KEY_PLACEHOLDER_07",
"KEY_PLACEHOLDER_08",
"KEY_PLACEHOLDER_09",
"KEY_PLACEHOLDER_10"
        };
        /// <summary>
        /// Makes an exact, case-sensitive comparison against every entry; null input or an empty
        /// list yields false.
        /// </summary>
        public static bool MathCDEK_Key(string userKey)
        {
            bool ret=false;
            CDEKKeys.ToList().ForEach(t =>
            {
                if (t == userKey)
                {
                    ret = true;
                }
            });
            return ret;
        }

        /// <summary>
        /// Maps a postcode, read as a number, to the sheet it was found on, numbered 1 to 4.
        /// </summary>
        public static Dictionary<double, int> PostAreaDic = new Dictionary<double, int>();
        [Obsolete]
        public static Dictionary<string, List<MyTypes>> StateDic = new Dictionary<string, List<MyTypes>>();
        [Obsolete]
        public static Dictionary<string, int > CityCodeDic = new Dictionary<string, int>();
        /// <summary>
        /// Reads the first four sheets of Post_Area.xls, taking column B from the second row down.
        /// Each sheet's scan stops at the first value under 100000, so 101000 is recorded while
        /// 99999 ends that sheet. When a code appears on more than one sheet the earliest sheet
        /// wins, and if the file is missing the dictionary stays empty.
        /// </summary>
        private static void GetPostAreaDic()
        {
            PostAreaDic.Clear();
            var path = GetPostAreaExcel();
            if (File.Exists(path))
            {
                using (var sw = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var workBook = new HSSFWorkbook(sw);
                    for (int k = 0; k < 4; k++)
                    {
                        var sheet = workBook.GetSheetAt(k);
                        for (var j = 1; j <= sheet.LastRowNum; j++)
                        {
                            double key = sheet.GetRow(j).GetCell(1).NumericCellValue;
                            if (key < 100000)
                            {
                                break;
                            }
                            if (key > 0 && !PostAreaDic.ContainsKey(key))
                            {
                                PostAreaDic.Add(key, k + 1);
                            }
                        }
                    }
                }
            }
        }
        [Obsolete]
        private static void GetStateAndCityDic()
        {
            if (File.Exists(GetdataExcel()))
            {
                using (var sw = new FileStream(GetdataExcel(), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var workBook = new HSSFWorkbook(sw);
                    var sheet = workBook.GetSheetAt(0);
                    for (var i = 1; i <= sheet.LastRowNum; i++)
                    {
                        var row = sheet.GetRow(i);
                        var key = row.GetCell(3).StringCellValue;
                        if (StateDic.ContainsKey(key))
                        {
                            List<MyTypes> tempValue = null;
                            StateDic.TryGetValue(key, out tempValue);
                            tempValue.Add(new MyTypes(row.GetCell(0).NumericCellValue.ToString(), row.GetCell(2).StringCellValue));
                            StateDic[key] = tempValue;
                        }
                        else
                        {
                            StateDic.Add(key, new List<MyTypes>() { new MyTypes(row.GetCell(0).NumericCellValue.ToString(), row.GetCell(2).StringCellValue) });
                        }
                    }
                }
            }
        }
        [Obsolete]
        private static void GetCityCode()
        {
            if (File.Exists(GetdataExcel()))
            {
                using (var sw = new FileStream(GetdataExcel(), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var workBook = new HSSFWorkbook(sw);
                    var sheet = workBook.GetSheetAt(0);
                    for (var i = 1; i <= sheet.LastRowNum; i++)
                    {
                        var row = sheet.GetRow(i);
                        var value = (int)row.GetCell(0).NumericCellValue;

                        var key = row.GetCell(2).StringCellValue;
                        if (!CityCodeDic.ContainsKey(key))
                        {
                            CityCodeDic.Add(key, value);
                        }
                        var key2 = row.GetCell(6).StringCellValue;
                        if (!string.IsNullOrWhiteSpace(key2))
                        {
                            if (!CityCodeDic.ContainsKey(key2))
                            {
                                CityCodeDic.Add(key2, value);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Loads the zone table; any failure is rethrown as a plain exception carrying only the
        /// original message.
        /// </summary>
        public static void GetRusCitiesPostcode()
        {
            try
            {
                GetPostAreaDic();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 'T' is not a format specifier, so it appears literally between date and time; hours use
        /// the 24-hour clock and no zone suffix is added.
        /// </summary>
        public static string DateUtcTostring(DateTime date)
        {
            return date.ToString("yyyy-MM-ddTHH:mm:ss");
        }
        /// <summary>
        /// Each hash byte becomes two lowercase hex digits, with padding turning 0x0A, which
        /// formats as "a", into "0a", so the result is always 32 characters.
        /// </summary>
        public static string GenMD5(string data, Encoding encoding)
        {
            Byte[] clearBytes = encoding.GetBytes(data);
            MD5CryptoServiceProvider hashProvider = new MD5CryptoServiceProvider();
            Byte[] hashedBytes = hashProvider.ComputeHash(clearBytes);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hashedBytes.Length; i++)
            {
                sb.Append(hashedBytes[i].ToString("x").PadLeft(2, '0'));
            }
            // Return the hexadecimal string. 
            return sb.ToString();
        }
    }
}
