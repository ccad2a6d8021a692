/*
 * Implements the carrier plug-in contract. Order creation goes to a dialog, and tracking queries
 * are not supported. Label printing collects the tracking numbers of the given packages and posts
 * them as one XML request to the print endpoint. That request is signed with an MD5 of a UTC
 * timestamp and the stored password. A returned PDF is saved through a save dialog and opened, and
 * any failure becomes an exception message that GetPrintLabels shows before returning false.
 */
using System.Collections.Generic;
using JSON.GTA.ControlLibrary;
using Microsoft.Win32;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace JSON.GTA.Logistics.CDEK
{
    public class CDEKLogistics : ILogistics2, IDisposable
    {
        /// <summary>
        /// This value selects the stored credential slot, and Helper and LoginWindow read and save
        /// credentials under the same value, so all three must stay in step.
        /// </summary>
        public LogisticsCompany Company
        {
            get { return LogisticsCompany.YouZheng; }
        }
        /// <summary>
        /// 创建新订单
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool CreateOrders(System.Collections.ObjectModel.ReadOnlyCollection<LogisticsOrder2> datas, JSON.GTA.API.Contract.ShopType type)
        {
            // The dialog does all the work, and its result is returned unchanged.
            return CreateOrder.ShowDialog(datas, type);
        }

        /// <summary>
        /// 获取打印标签
        /// </summary>
        /// <param name="packageList"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool GetPrintLabels(LogisticsPackage[] packageList, JSON.GTA.API.Contract.ShopType type)
        {
            // Returns true once Print finishes, even if the user cancels the save dialog; any
            // exception from Print is shown in a message box and turns into false.
            try
            {
                var list = new List<string>();
                foreach (var package in packageList)
                {
                    list.Add(package.TrackingNumber);
                }
                Print(list.ToArray());
                return true;
            }
            catch (Exception ex)
            {
                MessageBoxHelper.ShowDialogMessage(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Sends a single request carrying every tracking number. Throws when credentials are still
        /// missing after the login prompt, when the request fails, or when the reply is not a PDF;
        /// in that last case the reply body, decoded as UTF-8, becomes the exception message.
        /// </summary>
        private void Print(string[] trackNums)
        {
            if (!Helper.ValidationLogin())
            {
                throw new Exception("账户不存在");
            }
            using (var client = new WebClient())
            {
                byte[] returnByte = null;
                try
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    // The whole XML document travels in one form field named xml_request.
                    returnByte = client.UploadData(Helper.PrintUrl, "POST",
                                               Encoding.UTF8.GetBytes("xml_request=" + getPrintXmlStr(trackNums)));
                }
                catch(Exception ex)
                {
                    throw new Exception(ex.Message);
                }

                // A PDF reply is the label itself, and any other content type is treated as an
                // error text, so the first Content-Type value decides which branch runs.
                if (client.ResponseHeaders.GetValues("Content-Type")[0] == "application/pdf")
                {
                    // The suggested file name is built from the current local time, and only the
                    // PDF filter is offered.
                    var saveFileDialog = new SaveFileDialog()
                    {
                        DefaultExt = @"*.pdf",
                        Filter = @"txt files(*.pdf)|*.pdf",
                        RestoreDirectory = true,
                        FileName =DateTime.Now.ToString("yyyyMMddhhmmss"),
                    };
                    if (saveFileDialog.ShowDialog() == true)
                    {
                        using (var sw = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.Write))
                        {
                            sw.Write(returnByte, 0, returnByte.Length);
                        }
                        LogisticsClientHelper.OpenFile(saveFileDialog.FileName);
                    }
                }
                else
                {
                    throw new Exception(Encoding.UTF8.GetString(returnByte));
                }
            }
        }
        /// <summary>
        /// Account is the first stored credential. Secure is the lowercase hex MD5 of the date
        /// text, an ampersand and the second stored credential. OrderCount is the number of
        /// tracking numbers, followed by one Order element per number; three numbers give
        /// OrderCount="3" and three Order children.
        /// </summary>
        private static string getPrintXmlStr(string[] trackNums)
        {
            var strXml = new StringBuilder(512);
            var datas = Helper.CusIdAndToken();
            // The same date string feeds both the Date attribute and the hash, so it is computed
            // once.
            var date = Helper.DateUtcTostring(DateTime.UtcNow);

            strXml.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            strXml.AppendFormat("<OrdersPrint Date=\"{0}\" Account =\"{1}\" Secure =\"{2}\" OrderCount =\"{3}\" >",
                                    date,
                                    datas[0],
                                    Helper.GenMD5(date + "&" + datas[1], Encoding.UTF8),
                                    trackNums.Length
                                    );
            foreach (var t in trackNums)
            {
                strXml.AppendFormat("<Order DispatchNumber=\"{0}\" />", t);
            }
            strXml.AppendFormat("</OrdersPrint>");
            return strXml.ToString();
        }

        public void Dispose()
        {
          
        }
        /// <summary>
        /// Throws on every call, so callers cannot get tracking results from this plug-in.
        /// </summary>
        public LogisticsResult2 QueryLogisticsInfo(LogisticsPackage package, API.Contract.ShopType type)
        {
            throw new NotSupportedException();
        }
    }
}
