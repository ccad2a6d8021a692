/*
 * Checks the defaults, number handling and validation messages of OrderProduct and
 * SendAddressInfo, the rows that the order form validates before sending.
 */
using System;
using Xunit;

namespace JSON.GTA.Logistics.CDEK.Tests
{
    public class OrderTests
    {
        [Fact]
        public void ProductDefaultsToOneHundredGramsAndTwelveRubles()
        {
            var product = new OrderProduct(new LogisticsProduct2 { TradeNameEn = "Cap", SkuCode = "CP-01", Quantity = 1 });

            // With no declared weight or value, the row reports 100 and 12; a product with a name
            // and a SkuCode has an Error that is empty, not null.
            Assert.Equal(100, product.Weight, 6);
            Assert.Equal(12, product.Amount, 6);
            Assert.Equal(string.Empty, product.Error);
        }

        [Fact]
        public void ProductConvertsKilogramsToGramsAndValueToRubles()
        {
            var product = new OrderProduct(new LogisticsProduct2 { DeclareWeight = 0.25m, DeclareValue = 3.5m, Quantity = 2 });

            // A weight of 0.25 gives 250, and a declared value of 3.5 with Quantity 2 gives an
            // Amount of 21.
            Assert.Equal(250, product.Weight, 6);
            Assert.Equal(21, product.Amount, 6);
            Assert.Equal(2, product.Count);
            // Both missing fields are reported, the name first, joined by Environment.NewLine.
            Assert.Equal("申报名称不能为空" + Environment.NewLine + "SkuCode不能为空", product.Error);
        }

        [Fact]
        public void SenderNeedsPostCode()
        {
            var sender = new SendAddressInfo();
            Assert.Equal("发件人邮编不能为空", sender.Error);

            sender.SendPostCode = "630000";
            // Setting the postcode alone is enough to clear the sender's Error.
            Assert.Equal(string.Empty, sender.Error);
        }
    }
}
