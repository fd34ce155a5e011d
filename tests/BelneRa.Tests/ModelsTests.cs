using BelneRa.Models;
using Xunit;

namespace BelneRa.Tests
{
    public class ModelsTests
    {
        [Fact]
        public void Denomination_amount_follows_quantity()
        {
            var d = new Denomination { BASEVALUE = 500 };
            d.QTY = 3;
            Assert.Equal(1500, d.AMOUNT);
        }

        [Fact]
        public void Discount_rate_and_amount_exclude_each_other()
        {
            var d = new Discount { DiscountAmount = 20 };
            d.DiscountRate = 10;
            Assert.Equal(0, d.DiscountAmount);
            d.DiscountAmount = 5;
            Assert.Equal(0, d.DiscountRate);
        }
    }
}
