/*
 * Editable, bindable order line item built from a LogisticsProduct2. Its weight is converted to
 * grams, its value is scaled, and validation requires a non-blank English name and SKU code.
 * Setters raise PropertyChanged only when the value actually changes, and the IDataErrorInfo
 * members report validation text for bound fields.
 */
using System;
using System.ComponentModel;
using System.Linq;
using JSON.GTA.ControlLibrary;

namespace JSON.GTA.Logistics.CDEK
{
    public class OrderProduct : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// A missing declared weight becomes 0.1 kg and a missing declared value becomes 2. For
        /// example, a declared weight of 0.2504 kg rounds to 0.25 and becomes 250 g, while no
        /// weight gives 100 g. No declared value gives 12, and a declared value of 5 gives 30.
        /// </summary>
        public OrderProduct(LogisticsProduct2 product)
        {
            // Name holds the English trade name and is the one checked by validation; CnName is
            // not validated.
            Name = product.TradeNameEn;
            CnName = product.TradeNameCn;
            Count = product.Quantity;
            Weight = product.DeclareWeight == null ? 0.1 : Math.Round(Convert.ToDouble(product.DeclareWeight), 3);//商品重量，单位为kg（千克）
            Amount = product.DeclareValue == null ? 2 : Math.Round(Convert.ToDouble(product.DeclareValue), 10);//商品申报价值
            Amount = Amount * 6;//卢布和人民币的大概兑换
            Weight = Weight * 1000;//kg 转化成 g（克）
            SkuCode = product.SkuCode;
            SkuProperties = product.SkuProperties;
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Keeping the handler list out of serialization means subscribers such as bound controls
        /// are not serialized with the item.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// The accessors combine and remove delegates on the field above, so handlers live only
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

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        private int _count;
        public int Count
        {
            get { return _count; }
            set
            {
                if (_count != value)
                {
                    _count = value;
                    OnPropertyChanged("Count");
                }
            }
        }
        private double _weight;
        public double Weight
        {
            get { return _weight; }
            set
            {
                if (_weight != value)
                {
                    _weight = value;
                    OnPropertyChanged("Weight");
                }
            }
        }

        private string _cnName;
        public string CnName
        {
            get
            {
                return _cnName;
            }
            set
            {
                if (_cnName != value)
                {
                    _cnName = value;
                    OnPropertyChanged("CnName");
                }
            }
        }

        private double _amount;
        public double Amount
        {
            get
            {
                return _amount;
            }
            set
            {
                if (_amount != value)
                {
                    _amount = value;
                    OnPropertyChanged("Amount");
                }
            }
        }

        private string _skuProperties;
        public string SkuProperties
        {
            get
            {
                return _skuProperties;
            }
            set
            {
                if (_skuProperties != value)
                {
                    _skuProperties = value;
                    OnPropertyChanged("SkuProperties");
                }
            }
        }

        private string _skuCode;
        public string SkuCode
        {
            get
            {
                return _skuCode;
            }
            set
            {
                if (_skuCode != value)
                {
                    _skuCode = value;
                    OnPropertyChanged("SkuCode");
                }
            }
        }
        /// <summary>
        /// Joins the messages of the two validated properties with line breaks, skipping empty
        /// ones, so an empty string means the item is valid.
        /// </summary>
        public string Error
        {
            get
            {
                String[] validationProperties = { this["Name"], this["SkuCode"] };
                return String.Join(Environment.NewLine, validationProperties.Where(s => !String.IsNullOrWhiteSpace(s)));
            }
        }
        /// <summary>
        /// Returns an empty string for valid values and for any other column name, which binding
        /// treats as no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "Name")
                {
                    if (String.IsNullOrWhiteSpace(Name))
                        return String.Format("申报名称{0}", Properties.Resources.NotNull);

                }
                else if (columnName == "SkuCode")
                {
                    if (String.IsNullOrWhiteSpace(SkuCode))
                        return String.Format("SkuCode{0}", Properties.Resources.NotNull);

                }
                return String.Empty;
            }
        }
    }
}
