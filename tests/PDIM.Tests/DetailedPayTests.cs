/*
 * Exercises the page that takes six hourly amounts for one part of a day; the part comes from the
 * title query and the date from time. Each test first saves a day on Price with morning 10, so the
 * part's amounts have a day record to total into. It then types into the six boxes and presses
 * app-bar items. Results are read back from the messages shown and from the records file named by
 * Price.myclassfileName, where the day record comes first and part records follow. OpenPart and
 * TypeHours are also used by ShowPriceTests.
 */
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;
using Xunit;

namespace PDIM.Tests
{
    public class DetailedPayTests
    {
        /// <summary>
        /// The six hour boxes in order. TypeHours fills them by position, and the record checks
        /// read attributes of the same names.
        /// </summary>
        internal static readonly string[] Boxes = { "textOne", "textTwo", "textThree", "textFour", "textFive", "textSix" };

        /// <summary>
        /// Saves the day on Price with 10 in the morning, then opens the part's hours.
        /// </summary>
        internal static void OpenPart(AppDriver phone, string part)
        {
            phone.Open("//Price.xaml?time=20270301");
            phone.Type("morningTxt", "10");
            phone.Bar("save");
            phone.Open("//DetailedPay.xaml?title=" + part + "&time=20270301");
        }

        /// <summary>
        /// Fills boxes from the first onward and leaves the rest untouched. More than six values
        /// would index past Boxes and throw.
        /// </summary>
        internal static void TypeHours(AppDriver phone, params string[] hours)
        {
            for (int i = 0; i < hours.Length; i++)
                phone.Type(Boxes[i], hours[i]);
        }

        /// <summary>
        /// Each part labels six one-hour slots; evening runs past midnight, from 23:00-24:00 to
        /// 4:00-5:00.
        /// </summary>
        [Theory]
        [InlineData("morning", "5:00-6:00", "10:00-11:00")]
        [InlineData("noon", "11:00-12:00", "16:00-17:00")]
        [InlineData("afternoon", "17:00-18:00", "22:00-23:00")]
        [InlineData("evening", "23:00-24:00", "4:00-5:00")]
        public void LoadedLabelsThePartsSixHours(string part, string first, string last)
        {
            using (var phone = new AppDriver())
            {
                OpenPart(phone, part);

                Assert.Equal(first, phone.Text("textBlock1"));
                Assert.Equal(last, phone.Text("textBlock6"));
                // A part with no record of its own shows six empty boxes, even though the day has
                // a record.
                Assert.Equal(new[] { "", "", "", "", "", "" }, phone.Texts(Boxes));
            }
        }

        [Fact]
        public void EnterAddsThePartOnceAndSetsItsTotalOnTheDay()
        {
            using (var phone = new AppDriver())
            {
                OpenPart(phone, "noon");
                // 1 + 2 + 3.5 = 6.5 becomes noonmoney, so the day total goes from 10 to 16.5.
                TypeHours(phone, "1", "2", "3.5");

                phone.Bar("录入");
                // A second entry for the same part and day is refused with the duplicate message,
                // even after a box changed, and nothing is rewritten.
                phone.Type("textSix", "9");
                phone.Bar("录入");

                // The first message comes from the save inside OpenPart.
                Assert.Equal(new[] { "成功录入信息！", "详细支出录入成功!", "请勿重复录入！" }, phone.Messages);
                XElement[] records = AppDriver.Records(Price.myclassfileName);
                Assert.Equal(2, records.Length);
                Assert.Equal(new[] { "10", "6.5", "16.5" }, AppDriver.Values(records[0], "morningmoney", "noonmoney", "dailymoney"));
                // Boxes left untyped are stored as "0", and reopening the page shows them that
                // way.
                Assert.Equal(new[] { "20270301", "noon", "1", "2", "3.5", "0", "0", "0" },
                    AppDriver.Values(records[1], new[] { "createdate", "timetitle" }.Concat(Boxes).ToArray()));
                phone.Open("//DetailedPay.xaml?title=noon&time=20270301");
                Assert.Equal(new[] { "1", "2", "3.5", "0", "0", "0" }, phone.Texts(Boxes));
            }
        }

        [Fact]
        public void EditRewritesThePartsHoursAndTheDaysTotals()
        {
            using (var phone = new AppDriver())
            {
                OpenPart(phone, "morning");
                TypeHours(phone, "1", "2", "3", "4");
                phone.Bar("录入");
                phone.Type("textOne", "5");

                // Edit replaces the part's hours with 5, 2, 3, 4, so morningmoney becomes 14
                // instead of 10, and the day total follows.
                phone.Bar("修改");

                Assert.Equal("修改成功！", phone.Messages.Last());
                phone.Open("//DetailedPay.xaml?title=morning&time=20270301");
                Assert.Equal(new[] { "5", "2", "3", "4", "0", "0" }, phone.Texts(Boxes));
                phone.Open("//ShowPrice.xaml?time=20270301");
                // Only morning has an amount, so PriceOne and AllPrice are both 14; Price1 and
                // Price2 are morning's first two hours.
                Assert.Equal(new[] { "14", "14", "5", "2" }, phone.Texts("PriceOne", "AllPrice", "Price1", "Price2"));
            }
        }

        /// <summary>
        /// The app bar takes no focus, so the box still holds the text as typed.
        /// </summary>
        [Fact]
        public void EnterOrEditWithABoxThatDoesNotParseSavesNothing()
        {
            using (var phone = new AppDriver())
            {
                OpenPart(phone, "morning");
                // Assigning Text skips what Type does when it leaves a box, which turns "abc" into
                // 00.00 in the last SetCommonSettings test.
                phone.Find<TextBox>("textTwo").Text = "abc";

                phone.Bar("录入");

                // Only the day record exists, so the failed entry added no part record.
                Assert.Single(AppDriver.Records(Price.myclassfileName));
                TypeHours(phone, "1", "2");
                phone.Bar("录入");
                phone.Find<TextBox>("textTwo").Text = "abc";

                phone.Bar("修改");

                Assert.Equal(new[] { "成功录入信息！", "请输入正确的金额！", "详细支出录入成功!", "请输入正确的金额！" }, phone.Messages);
                XElement[] records = AppDriver.Records(Price.myclassfileName);
                // morningmoney 3 is 1 + 2 from the accepted entry; the failed edit changed neither
                // the day nor the part record.
                Assert.Equal(new[] { "3", "2" }, new[] { (string)records[0].Attribute("morningmoney"), (string)records[1].Attribute("textTwo") });
            }
        }

        [Fact]
        public void EditWithoutThePartsRecordAsksForItFirst()
        {
            using (var phone = new AppDriver())
            {
                OpenPart(phone, "morning");
                TypeHours(phone, "1");
                phone.Bar("录入");
                // Evening has no record of its own on this day.
                phone.Open("//DetailedPay.xaml?title=evening&time=20270301");
                TypeHours(phone, "2");

                phone.Bar("修改");

                Assert.Equal("请先录入数据！", phone.Messages.Last());
                // The refused edit leaves morning 1, evening 0 and a day total of 1.
                Assert.Equal(new[] { "1", "0", "1" }, AppDriver.Values(AppDriver.Records(Price.myclassfileName)[0], "morningmoney", "eveningmoney", "dailymoney"));
            }
        }

        [Fact]
        public void PriceHomeAndClear()
        {
            using (var phone = new AppDriver())
            {
                OpenPart(phone, "afternoon");
                // The price item goes back to Price with the same time.
                phone.Bar("价格");
                Assert.IsType<Price>(phone.Page);
                Assert.Equal("20270301", phone.Query("time"));
                phone.Back();
                phone.Menu("主页");
                Assert.IsType<MainPage>(phone.Page);
                phone.Back();
                TypeHours(phone, "1", "2");

                // Clear empties all six boxes instead of setting them to 0.
                phone.Menu("清空");

                Assert.Equal(new[] { "", "", "", "", "", "" }, phone.Texts(Boxes));
            }
        }
    }
}
