/*
 * Shows a modal form in which the user checks sender details and per-product values for a batch of
 * orders, then posts them as one XML delivery request to Helper.SubmitUrl. The static ShowDialog
 * entry point moves itself onto the UI thread, checks the login, and returns true only when the
 * dialog ends with DialogResult true. Submit_Click validates every row, sends the XML built by
 * GetXmlDatas, and writes each returned DispatchNumber into the caller's LogisticsOrder2 as its
 * TrackingNumber.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Xml;
using JSON.GTA.API.Contract;
using JSON.GTA.ControlLibrary;

namespace JSON.GTA.Logistics.CDEK
{
    /// <summary>
    /// CreateOrder.xaml 的交互逻辑
    /// </summary>
    public partial class CreateOrder
    {
        /// <summary>
        /// 运费类型编码
        /// </summary>
        const string TariffTypeCode = "137";
        /// <summary>
        /// Each caller order paired with the product rows built from it; the grid shows this list
        /// and the XML is built from these rows, so values changed on the rows are what get sent.
        /// </summary>
        readonly List<KeyValuePair<LogisticsOrder2, List<OrderProduct>>> orders;
        /// <summary>
        /// Sender fields bound to sendPanel; one instance serves every order in the request.
        /// </summary>
        readonly SendAddressInfo sendInfo = new SendAddressInfo();

        public CreateOrder(IEnumerable<LogisticsOrder2> datas)
        {
            InitializeComponent();
            // Every order needs a non-null Products list, or this projection throws.
            orders = datas.Select(t => new KeyValuePair<LogisticsOrder2, List<OrderProduct>>(t, t.Products.Select(p => new OrderProduct(p)).ToList())).ToList();
            orderGrid.ItemsSource = orders;
            orderGrid.SelectedIndex = 0;
            sendPanel.DataContext = sendInfo;
        }

        internal static bool ShowDialog(ReadOnlyCollection<LogisticsOrder2> datas, ShopType type)
        {
            // WPF windows can only be created on the dispatcher thread; from any other thread the
            // method re-enters itself through Dispatcher.Invoke, which blocks until the dialog
            // closes.
            if (ApplicationExt.IsUIThread(Application.Current))
            {
                if (!Helper.ValidationLogin())
                {
                    MessageBoxHelper.ShowMessage("账户不存在");
                    return false;
                }
                var result = new CreateOrder(datas).ShowDialog();
                // A null DialogResult, as after Cancel or closing the window, counts as false.
                return result.GetValueOrDefault();
            }
            return (bool)Application.Current.Dispatcher.Invoke(new Func<ReadOnlyCollection<LogisticsOrder2>, ShopType, bool>(ShowDialog), datas, type);
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            // Collects the sender's message and every product row's message and drops blank ones,
            // so all problems are shown at once and nothing is sent while any remain.
            var errors = new[] { sendInfo.Error }.Concat(orders.SelectMany(t => t.Value).Select(t => t.Error)).Where(t => !string.IsNullOrWhiteSpace(t)).ToArray();
            if (errors.Length > 0)
            {
                MessageBoxHelper.ShowMessage(string.Join(Environment.NewLine, errors));
                return;
            }
            var xmlDoc = new XmlDocument();
            using (var client = new WebClient())
            {
                try
                {
                    // The service receives a form post with a single xml_request field; the XML is
                    // URL-encoded so that characters such as & or = inside it cannot split the
                    // field.
                    client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    var returnByte = client.UploadData(Helper.SubmitUrl, "POST",
                                               Encoding.UTF8.GetBytes("xml_request=" + WebUtility.UrlEncode(GetXmlDatas())));
                    xmlDoc.LoadXml(Encoding.UTF8.GetString(returnByte));
                }
                catch (Exception ex)
                {
                    // A network or XML parse failure leaves the dialog open and no order changed,
                    // because matching happens only after parsing succeeds.
                    MessageBoxHelper.ShowMessage(ex.Message);
                    return;
                }
            }
            var created = 0;
            var refused = new List<string>();
            foreach (XmlElement node in xmlDoc.GetElementsByTagName("Order"))
            {
                // Matching is by order number; with duplicate numbers only the first order gets
                // the tracking number, and an element with neither DispatchNumber nor ErrorCode is
                // ignored.
                var order = orders.Select(t => t.Key).FirstOrDefault(t => t.OrderNumber == node.GetAttribute("Number"));
                if (order != null && node.HasAttribute("DispatchNumber"))
                {
                    // This writes into the caller's own LogisticsOrder2, which is how the tracking
                    // number reaches the code that opened the dialog.
                    order.TrackingNumber = node.GetAttribute("DispatchNumber");
                    created++;
                }
                else if (node.HasAttribute("ErrorCode"))
                {
                    refused.Add(node.GetAttribute("Number") + " " + node.GetAttribute("Msg"));
                }
            }
            if (refused.Count > 0)
            {
                MessageBoxHelper.ShowMessage(string.Join(Environment.NewLine, refused));
            }
            if (created > 0)
            {
                // This closes the dialog with true even if some orders were refused; when nothing
                // succeeded, the dialog stays open for corrections.
                DialogResult = true;
            }
        }

        /// <summary>
        /// 获取创建订单xml对象
        /// </summary>
        /// <returns></returns>
        private string GetXmlDatas()
        {
            // Index 0 is sent as Account, and index 1 is used only inside the Secure hash.
            var datas = Helper.CusIdAndToken();
            // Date and Secure must use this same string, since Secure is the MD5 of this UTC date,
            // "&" and the second value from CusIdAndToken.
            var date = Helper.DateUtcTostring(DateTime.UtcNow);
            // Only non-blank sender parts are joined, with spaces: parts "A", " ", "B", null, "C"
            // give "A B C".
            var sendAddress = string.Join(" ", new[] { sendInfo.SendCountry, sendInfo.SendProvince, sendInfo.SendCity, sendInfo.SendCounty, sendInfo.SendAddress }.Where(t => !string.IsNullOrWhiteSpace(t)));
            var strXml = new StringWriter();
            // OmitXmlDeclaration makes the posted text start at DeliveryRequest; the writer must
            // be disposed before strXml is read so that its buffered output is flushed.
            using (var xw = XmlWriter.Create(strXml, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                xw.WriteStartElement("DeliveryRequest");
                // The request number is the local time to the second.
                xw.WriteAttributeString("Number", DateTime.Now.ToString("yyyyMMddHHmmss"));
                xw.WriteAttributeString("Date", date);
                xw.WriteAttributeString("Account", datas[0]);
                xw.WriteAttributeString("Secure", Helper.GenMD5(date + "&" + datas[1], Encoding.UTF8));
                // Numbers use the invariant culture so that a locale with a decimal comma cannot
                // change the payload.
                xw.WriteAttributeString("OrderCount", orders.Count.ToString(CultureInfo.InvariantCulture));
                foreach (var order in orders)
                {
                    xw.WriteStartElement("Order");
                    xw.WriteAttributeString("Number", order.Key.OrderNumber);
                    xw.WriteAttributeString("SendCityPostCode", sendInfo.SendPostCode);
                    xw.WriteAttributeString("RecCityPostCode", order.Key.ReceiverPostCode);
                    xw.WriteAttributeString("RecipientName", order.Key.ReceiverName);
                    xw.WriteAttributeString("Phone", order.Key.ReceiverPhone);
                    xw.WriteAttributeString("TariffTypeCode", TariffTypeCode);
                    xw.WriteStartElement("Address");
                    xw.WriteAttributeString("Street", order.Key.ReceiverAddress);
                    xw.WriteEndElement();
                    xw.WriteStartElement("Sender");
                    xw.WriteAttributeString("Company", sendInfo.SendCompany);
                    xw.WriteAttributeString("Name", sendInfo.SendContact);
                    xw.WriteStartElement("Address");
                    xw.WriteAttributeString("Street", sendAddress);
                    xw.WriteEndElement();
                    xw.WriteElementString("Phone", sendInfo.SendTel);
                    xw.WriteEndElement();
                    // Each order goes out as a single package numbered 1, with the order number as
                    // its barcode.
                    xw.WriteStartElement("Package");
                    xw.WriteAttributeString("Number", "1");
                    xw.WriteAttributeString("BarCode", order.Key.OrderNumber);
                    // Package weight is the sum of Weight × Count; for the example's first order,
                    // with row weights per OrderTests, 200 × 2 for the T-shirt plus the default
                    // 100 for the Cap gives 500.
                    xw.WriteAttributeString("Weight", order.Value.Sum(t => t.Weight * t.Count).ToString(CultureInfo.InvariantCulture));
                    foreach (var product in order.Value)
                    {
                        xw.WriteStartElement("Item");
                        xw.WriteAttributeString("WareKey", product.SkuCode);
                        // Cost takes the row's Amount, Payment is always 0, and the XML Amount
                        // attribute carries the row's Count.
                        xw.WriteAttributeString("Cost", product.Amount.ToString(CultureInfo.InvariantCulture));
                        xw.WriteAttributeString("Payment", "0");
                        xw.WriteAttributeString("Weight", product.Weight.ToString(CultureInfo.InvariantCulture));
                        xw.WriteAttributeString("Amount", product.Count.ToString(CultureInfo.InvariantCulture));
                        xw.WriteAttributeString("Comment", product.Name);
                        xw.WriteEndElement();
                    }
                    xw.WriteEndElement();
                    xw.WriteEndElement();
                }
                xw.WriteEndElement();
            }
            return strXml.ToString();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false.
            Close();
        }
    }
}
