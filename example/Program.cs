/*
 * Drives CDEKLogistics from a standalone entry point. It starts a WPF application, builds two
 * sample orders and passes them to CreateOrders. When that returns true, it asks for labels only
 * for the orders that now carry a tracking number, since the same order objects are read back
 * after creation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using JSON.GTA.API.Contract;

namespace JSON.GTA.Logistics.CDEK.Example
{
    /// <summary>
    /// 宿主示例：创建CDEK订单，再打印其标签
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            // The instance is not stored because constructing it is enough to make
            // Application.Current non-null, which CreateOrder.ShowDialog reads; OnExplicitShutdown
            // keeps the application alive after the dialog closes.
            new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            var orders = new ReadOnlyCollection<LogisticsOrder2>(new[]
            {
                new LogisticsOrder2
                {
                    // Order numbers should be unique, because the reply is matched back to orders
                    // by this value.
                    OrderNumber = "EX0001",
                    ReceiverName = "Ivan Petrov",
                    ReceiverPhone = "+79001234567",
                    ReceiverPostCode = "101000",
                    ReceiverAddress = "Moscow, Tverskaya 1",
                    Products = new List<LogisticsProduct2>
                    {
                        new LogisticsProduct2 { TradeNameEn = "T-shirt", TradeNameCn = "T恤", Quantity = 2, DeclareWeight = 0.2m, DeclareValue = 5m, SkuCode = "TS-01" },
                        new LogisticsProduct2 { TradeNameEn = "Cap", TradeNameCn = "帽子", Quantity = 1, SkuCode = "CP-01" }
                    }
                },
                new LogisticsOrder2
                {
                    OrderNumber = "EX0002",
                    ReceiverName = "Anna Smirnova",
                    ReceiverPhone = "+79007654321",
                    ReceiverPostCode = "190000",
                    ReceiverAddress = "Saint Petersburg, Nevsky 10",
                    Products = new List<LogisticsProduct2>
                    {
                        new LogisticsProduct2 { TradeNameEn = "Phone case", TradeNameCn = "手机壳", Quantity = 1, DeclareWeight = 0.05m, DeclareValue = 3m, SkuCode = "PC-01" }
                    }
                }
            });
            // The object is disposed at the end of the block, so label printing has to happen
            // inside it.
            using (var logistics = new CDEKLogistics())
            {
                if (logistics.CreateOrders(orders, ShopType.Default))
                {
                    // Refused orders keep a null TrackingNumber and are skipped, so a partly
                    // failed batch still gets labels for the rest.
                    var packages = orders.Where(t => t.TrackingNumber != null).Select(t => new LogisticsPackage { TrackingNumber = t.TrackingNumber }).ToArray();
                    logistics.GetPrintLabels(packages, ShopType.Default);
                }
            }
        }
    }
}
