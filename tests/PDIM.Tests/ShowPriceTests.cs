/*
 * Checks the page that shows one day's totals and its 24 hour boxes, Price1 to Price24, for the
 * date in time. Data is made through DetailedPayTests' helpers, so the day always starts with
 * morning 10 saved from Price. Delete is checked to remove only the shown day's records, and the
 * bar and menu items are checked to open the calendar, Price and MainPage.
 */
using System.Linq;
using CalendarControl;
using Xunit;

namespace PDIM.Tests
{
    public class ShowPriceTests
    {
        private static readonly string[] Totals = { "PriceOne", "PriceTwo", "PriceThree", "PriceFour", "AllPrice" };

        private static string[] Hours(AppDriver phone)
        {
            // Reads Price1 to Price24 in order, so index 0 is Price1.
            return phone.Texts(Enumerable.Range(1, 24).Select(i => "Price" + i).ToArray());
        }

        [Fact]
        public void LoadedShowsTheDaysTotalsAndEachPartsHours()
        {
            using (var phone = new AppDriver())
            {
                DetailedPayTests.OpenPart(phone, "afternoon");
                DetailedPayTests.TypeHours(phone, "1", "2", "3", "4", "5", "6");
                phone.Bar("录入");

                phone.Open("//ShowPrice.xaml?time=20270301");

                Assert.Equal("2027/03/01", phone.Text("TimeBlock"));
                // Morning 10 from OpenPart, afternoon 1 + 2 + ... + 6 = 21, and a day total of 31.
                Assert.Equal(new[] { "10", "0", "21", "0", "31" }, phone.Texts(Totals));
                string[] hours = Hours(phone);
                // Afternoon's hours fill Price13 to Price18, indexes 12 to 17; the other parts
                // have no records and stay empty.
                Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, hours.Skip(12).Take(6));
                Assert.All(hours.Take(12).Concat(hours.Skip(18)), hour => Assert.Equal("", hour));
            }
        }

        [Fact]
        public void DeleteRemovesEveryRecordOfTheDayAndEmptiesThePage()
        {
            using (var phone = new AppDriver())
            {
                DetailedPayTests.OpenPart(phone, "morning");
                DetailedPayTests.TypeHours(phone, "4");
                phone.Bar("录入");
                // A second day whose record must survive the delete.
                phone.Open("//Price.xaml?time=20270302");
                phone.Bar("save");
                phone.Open("//ShowPrice.xaml?time=20270301");

                phone.Bar("删除");

                Assert.Equal("删除成功!", phone.Messages.Last());
                // The day's record and its morning part record are gone, and only the other day
                // remains.
                Assert.Equal("20270302", (string)AppDriver.Records(Price.myclassfileName).Single().Attribute("createdate"));
                Assert.All(phone.Texts(Totals).Concat(Hours(phone)), text => Assert.Equal("", text));
                phone.Open("//ShowPrice.xaml?time=20270301");
                // Reopening the deleted day shows no totals and no hours.
                Assert.All(phone.Texts(Totals).Concat(Hours(phone)), text => Assert.Equal("", text));
            }
        }

        [Fact]
        public void TheBarOpensTheCalendarAndPriceAndTheMenuGoesHome()
        {
            using (var phone = new AppDriver())
            {
                phone.Open("//ShowPrice.xaml?time=20270301");
                phone.Bar("日历");
                Assert.IsType<Calender>(phone.Page);
                phone.Back();
                // This item opens Price for the same time.
                phone.Bar("修改");
                Assert.IsType<Price>(phone.Page);
                Assert.Equal("20270301", phone.Query("time"));
                phone.Back();
                phone.Menu("主页");
                Assert.IsType<MainPage>(phone.Page);
            }
        }
    }
}
