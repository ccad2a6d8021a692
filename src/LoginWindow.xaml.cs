/*
 * Modal dialog that collects the account, password and key, prefilled from stored credentials. It
 * saves them only when all three are present and the key is in Helper's accepted list. ShowWindow
 * can be called from any thread and reports whether the user confirmed.
 */
using System;
using System.Diagnostics;
using System.Windows;
using JSON.GTA.ControlLibrary;

namespace JSON.GTA.Logistics.CDEK
{
    /// <summary>
    /// LoginWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWindow
    {
        public LoginWindow()
        {
            InitializeComponent();
            var usrInfo = Helper.CusIdAndToken();

            // Stored values are used only when exactly three are present, in the same order that
            // Login_Click saves them.
            if (usrInfo != null && usrInfo.Length == 3)
            {
                userId.Text =  usrInfo[0];
                userPassword.Password = usrInfo[1];
                cdekKey.Text = usrInfo[2];
            }

            // Focus lands on the first empty field, so a returning user goes straight to whatever
            // is missing.
            if (String.IsNullOrWhiteSpace(userId.Text))
            {
                userId.Focus();
            }
            else if (String.IsNullOrWhiteSpace(userPassword.Password))
            {
                userPassword.Focus();
            }
            else if (String.IsNullOrWhiteSpace(cdekKey.Text))
            {
                cdekKey.Focus();
            }
        }

        /// <summary>
        /// Checks run in field order and stop at the first failure. The key is trimmed before
        /// matching and saving, while the other two are saved as typed. Setting DialogResult closes
        /// the window with a true result.
        /// </summary>
        private void Login_Click(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrWhiteSpace(userId.Text))
            {
                MessageBoxHelper.ShowMessage(Properties.Resources.UserIdNotNull);
            }
            else if (String.IsNullOrWhiteSpace(userPassword.Password))
            {
                MessageBoxHelper.ShowMessage(Properties.Resources.UserPasswordNotNull);
            }
            else if (String.IsNullOrWhiteSpace(cdekKey.Text))
            {
                MessageBoxHelper.ShowMessage("cdek密钥不能为空");
            }
            else if (!Helper.MathCDEK_Key(cdekKey.Text.Trim()))
            {
                MessageBoxHelper.ShowMessage("cdek密钥不匹配，请向俄罗斯快递CDEK申请");
            }
            else
            {
                LogisticsClientHelper.Save(LogisticsCompany.YouZheng, new[] { userId.Text, userPassword.Password, cdekKey.Text.Trim() });
                DialogResult = true;
            }
        }
        /// <summary>
        /// Off the UI thread it reruns itself through the dispatcher, which blocks until the dialog
        /// closes; cancelling or closing the window gives false.
        /// </summary>
        internal static Boolean ShowWindow()
        {
            if (ApplicationExt.IsUIThread(Application.Current))
            {
                var result = new LoginWindow().ShowDialog();
                return result.GetValueOrDefault() && result.HasValue;
            }
            return Application.Current.Dispatcher.Invoke(new Func<Boolean>(ShowWindow));
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("http://www.cdek.ru/faq/");
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}
