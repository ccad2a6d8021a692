// Stand-in for the host application's logistics contract: only the members the CDEK plug-in uses.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using JSON.GTA.API.Contract;

namespace JSON.GTA.API.Contract
{
    public enum ShopType
    {
        Default
    }
}

namespace JSON.GTA.Logistics
{
    public interface ILogistics2
    {
        LogisticsCompany Company { get; }
        bool CreateOrders(ReadOnlyCollection<LogisticsOrder2> datas, ShopType type);
        bool GetPrintLabels(LogisticsPackage[] packageList, ShopType type);
        LogisticsResult2 QueryLogisticsInfo(LogisticsPackage package, ShopType type);
    }

    public enum LogisticsCompany
    {
        YouZheng
    }

    public class LogisticsPackage
    {
        public string TrackingNumber { get; set; }
    }

    public class LogisticsProduct2
    {
        public string TradeNameEn { get; set; }
        public string TradeNameCn { get; set; }
        public int Quantity { get; set; }
        public decimal? DeclareWeight { get; set; }
        public decimal? DeclareValue { get; set; }
        public string SkuCode { get; set; }
        public string SkuProperties { get; set; }
    }

    public class LogisticsOrder2
    {
        public string OrderNumber { get; set; }
        public string ReceiverName { get; set; }
        public string ReceiverPhone { get; set; }
        public string ReceiverPostCode { get; set; }
        public string ReceiverAddress { get; set; }
        public List<LogisticsProduct2> Products { get; set; }
        public string TrackingNumber { get; set; }
    }

    public class LogisticsResult2
    {
    }

    public static class LogisticsClientHelper
    {
        private static string GetPath(LogisticsCompany company)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "JSON.GTA", company + ".txt");
        }

        public static string[] Read(LogisticsCompany company)
        {
            var path = GetPath(company);
            return File.Exists(path) ? File.ReadAllLines(path) : null;
        }

        public static void Save(LogisticsCompany company, string[] values)
        {
            var path = GetPath(company);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, values);
        }

        public static void OpenFile(string path)
        {
            Process.Start(path);
        }
    }
}
