// Stand-in for the host application's control library: only the members the CDEK plug-in calls.
using System.Diagnostics;
using System.Windows;
using System.Xml;

namespace JSON.GTA.ControlLibrary
{
    public class BaseWindow : Window
    {
    }

    public static class MessageBoxHelper
    {
        public static void ShowMessage(string message)
        {
            MessageBox.Show(message);
        }

        public static void ShowDialogMessage(string message)
        {
            MessageBox.Show(message);
        }
    }

    public static class ApplicationExt
    {
        public static bool IsUIThread(Application application)
        {
            return application.Dispatcher.CheckAccess();
        }
    }

    public static class ProcessHelper
    {
        public static void OpenUri(string uri)
        {
            Process.Start(uri);
        }
    }

    public static class XmlDocumentExt
    {
        public static string GetElementInnerText(this XmlDocument document, string name)
        {
            var nodes = document.GetElementsByTagName(name);
            return nodes.Count == 0 ? null : nodes[0].InnerText;
        }
    }
}
