/*
 * Bindable sender-address model for the order dialog. Each property raises PropertyChanged only
 * when its value changes. IDataErrorInfo validation requires only the sender postcode, and the
 * other fields accept any value, including empty.
 */
using System;
using System.ComponentModel;
using System.Linq;
using JSON.GTA.ControlLibrary;

namespace JSON.GTA.Logistics.CDEK
{
    public class SendAddressInfo : INotifyPropertyChanged,IDataErrorInfo
    {
        #region INotifyPropertyChanged Members

        /// <summary>
        /// Keeping subscribers out of serialization means only the address values are serialized.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// The accessors combine and remove handlers on the field above, so handlers live only
        /// there.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                _propertyChanged = (PropertyChangedEventHandler)Delegate.Combine(_propertyChanged, value);
            }
            remove
            {
                _propertyChanged = (PropertyChangedEventHandler)Delegate.Remove(_propertyChanged, value);
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion INotifyPropertyChanged Members
        private string _sendpostCode;//发件人邮编
        /// <summary>
        /// This is the only property that validation reads; its change notification lets bound
        /// controls re-run the postcode check.
        /// </summary>
        public string SendPostCode { get { return _sendpostCode; } set { if (_sendpostCode != value) { _sendpostCode = value; OnPropertyChanged("SendPostCode"); } } }
        private string _sendCompany;//发件人公司名称
        public string SendCompany { get { return _sendCompany; } set { if (_sendCompany != value) { _sendCompany = value; OnPropertyChanged("SendCompany"); } } }
        private string _sendContact;//发件人姓名
        public string SendContact { get { return _sendContact; } set { if (_sendContact != value) { _sendContact = value; OnPropertyChanged("SendContact"); } } }
        private string _sendTel;//发件人主联系电话
        public string SendTel { get { return _sendTel; } set { if (_sendTel != value) { _sendTel = value; OnPropertyChanged("SendTel"); } } }
        private string _sendMobile;//发件人移动联系电话
        public string SendMobile { get { return _sendMobile; } set { if (_sendMobile != value) { _sendMobile = value; OnPropertyChanged("SendMobile"); } } }
        private string _sendAddress;//发件人详细地址
        public string SendAddress { get { return _sendAddress; } set { if (_sendAddress != value) { _sendAddress = value; OnPropertyChanged("SendAddress"); } } }
        private string _sendCounty;//发件人市县
        public string SendCounty { get { return _sendCounty; } set { if (_sendCounty != value) { _sendCounty = value; OnPropertyChanged("SendCounty"); } } }
        private string _sendCountry;//发件人国家
        public string SendCountry { get { return _sendCountry; } set { if (_sendCountry != value) { _sendCountry = value; OnPropertyChanged("SendCountry"); } } }
        private string _sendCity;//发件人城市
        public string SendCity { get { return _sendCity; } set { if (_sendCity != value) { _sendCity = value; OnPropertyChanged("SendCity"); } } }
        private string _sendProvince;//发件人省份
        public string SendProvince { get { return _sendProvince; } set { if (_sendProvince != value) { _sendProvince = value; OnPropertyChanged("SendProvince"); } } }
        /// <summary>
        /// Only the postcode feeds this summary, so an empty result means the address passes.
        /// </summary>
        public string Error
        {
            get
            {
                String[] validationProperties = { this["SendPostCode"] };
                return String.Join(Environment.NewLine, validationProperties.Where(s => !String.IsNullOrWhiteSpace(s)));
            }
        }

        /// <summary>
        /// A blank or whitespace-only postcode returns the resource message; any other column name
        /// returns an empty string, meaning no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "SendPostCode")
                {
                    if (String.IsNullOrWhiteSpace(SendPostCode))
                        return Properties.Resources.SendPostCodeNotNull;
                }
                return String.Empty;
            }
        }
    }
}
