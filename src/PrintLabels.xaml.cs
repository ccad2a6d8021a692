/*
 * Window that asks for a label size and requests a label PDF for the given tracking numbers. It
 * builds an XML body with the stored account, password, size code and barcodes, posts it to the
 * print endpoint, and opens the returned PDF address when the reply's status is 0. Network
 * failures, a non-zero status and an address that cannot be opened are shown to the user; the
 * window closes only after the address opens.
 */
using System.IO;
using System.Text;
using System.Xml;
using JSON.GTA.ControlLibrary;
using System.Collections.Generic;
using System.Net;
using System.Windows;

namespace JSON.GTA.Logistics.CDEK
{
    /// <summary>
    /// PrintLabels.xaml 的交互逻辑
    /// </summary>
    public partial class PrintLabels
    {
        readonly string[] printIds;
        readonly CDEKLogistics Client;
        /// <summary>
        /// Pairs the display text with the numeric code sent as printcode: A4 is 1, 4x4 is 2.
        /// </summary>
        static readonly IEnumerable<KeyValuePair<string, int>> PrintType = new[] { new KeyValuePair<string, int>("A4", 1), new KeyValuePair<string, int>("4x4", 2) };
        public PrintLabels(string[] trackings, CDEKLogistics client)
        {
            Client = client;
            printIds = trackings;
            InitializeComponent();
            labelSize.ItemsSource = PrintType;
        }

        private void Build_Click(object sender, RoutedEventArgs e)
        {
            // Credentials are read as stored, without prompting; positions 0 and 1 are the account
            // and password.
            var datas= Helper.CusIdAndToken();
            var strXml = GetXmlDatas(printIds, datas);
            string result = null;
            using (var client = new WebClient())
            {
                try
                {
                    result = Encoding.UTF8.GetString(client.UploadData(Helper.PrintUrl, "POST", Encoding.UTF8.GetBytes(strXml)));
                }
                catch
                {
                    MessageBoxHelper.ShowMessage("服务链接失败，请稍后再试或联系示例公司客户！");
                    return;
                }
            }
            // An empty reply ends the action silently and leaves the window open.
            if (string.IsNullOrWhiteSpace(result))
            {
                return;
            }
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(result);
            // Status "0" means success; any other status is reported using the reply's error
            // message.
            if (string.Compare(xmlDoc.GetElementInnerText("status"),"0")==0)
            {
                var printUrl = xmlDoc.GetElementInnerText("PDF_URL");
                try
                {
                    ProcessHelper.OpenUri(printUrl);
                    Close();
                }
                catch
                {
                    MessageBoxHelper.ShowMessage("返回的不是有效的链接地址！"+xmlDoc.GetElementInnerText("PDF_URL"));
                }
            }
            else
            {//失败
                MessageBoxHelper.ShowMessage(xmlDoc.GetElementInnerText("error_message"));
            }
        }

        /// <summary>
        /// 获取打印标签xml对象
        /// </summary>
        /// <param name="trackingNums"></param>
        /// <param name="datas"></param>
        /// <returns></returns>
        private string GetXmlDatas(string[] trackingNums, string[] datas)
        {
            // The memory stream is read only after the writer is disposed, so all output has been
            // flushed into it.
            var memStream = new MemoryStream();
            var settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(true);
            settings.Indent = true;
            using (XmlWriter xw = XmlWriter.Create(memStream, settings))
            {
                xw.WriteStartElement("root");
                xw.WriteElementString("username", datas[0]);
                xw.WriteElementString("password", datas[1]);
                xw.WriteElementString("printcode", labelSize.SelectedValue.ToString());
                xw.WriteStartElement("barcodes");
                foreach (var trackid in trackingNums)
                {
                    xw.WriteElementString("barcode", trackid);
                }
                xw.WriteEndElement();
                xw.WriteEndElement();
            }
            var strXml = Encoding.UTF8.GetString(memStream.ToArray());
            // UTF8Encoding(true) writes a byte-order mark first, and that mark survives decoding
            // as an invisible character; cutting at the first '<' removes it so the body starts
            // with markup.
            return strXml.Substring(strXml.IndexOf('<'));
        }
    }
}
