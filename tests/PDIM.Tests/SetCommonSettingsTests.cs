/*
 * Covers the page that holds the standard amounts. It keeps at most one record, with id 1, in
 * Price.standrdfileName, which Price uses as defaults for a day. The last test checks the
 * amount-box rule on each of the three pages with amount boxes. The other tests press the save,
 * edit, delete and back items, then compare messages and stored values, using AssertStandard to
 * read the standard's id and amounts.
 */
using System.Linq;
using System.Windows.Controls;
using Xunit;

namespace PDIM.Tests
{
    public class SetCommonSettingsTests
    {
        private static readonly string[] Boxes = { "morningT", "noonT", "afternoonT", "eveningT" };
        /// <summary>
        /// The standard has no createdate, so its amounts start at morningmoney.
        /// </summary>
        private static readonly string[] Amounts = { "morningmoney", "noonmoney", "afternoonmoney", "eveningmoney", "dailymoney" };

        [Fact]
        public void SaveKeepsOneStandardThatLoadedShows()
        {
            using (var phone = new AppDriver())
            {
                phone.Open("//SetCommonSettings.xaml");
                Assert.Equal(new[] { "", "", "", "" }, phone.Texts(Boxes));
                phone.Type("morningT", "10");
                phone.Type("noonT", "15.5");
                phone.Type("afternoonT", "8");

                phone.Bar("保存");
                // A second save is refused, and the one standard remains.
                phone.Bar("保存");

                Assert.Equal(new[] { "设置成功!", "请勿重复录标准" }, phone.Messages);
                // evening was never typed and is stored as 0; the total is 10 + 15.5 + 8 = 33.5.
                AssertStandard(AppDriver.Records(Price.standrdfileName).Single(), "1", "10", "15.5", "8", "0", "33.5");
                phone.Open("//SetCommonSettings.xaml");
                Assert.Equal(new[] { "10", "15.5", "8", "0" }, phone.Texts(Boxes));
            }
        }

        [Fact]
        public void SaveWithABoxThatDoesNotParseSavesNothing()
        {
            using (var phone = new AppDriver())
            {
                phone.Open("//SetCommonSettings.xaml");
                // Text is assigned directly so "abc" reaches the save unchanged.
                phone.Find<TextBox>("noonT").Text = "abc";

                phone.Bar("保存");

                Assert.Equal(new[] { "请输入正确的金额！" }, phone.Messages);
                Assert.Empty(AppDriver.Records(Price.standrdfileName));
            }
        }

        [Fact]
        public void EditNeedsAStandardAndDeleteRemovesIt()
        {
            using (var phone = new AppDriver())
            {
                phone.Open("//SetCommonSettings.xaml");
                // Edit before any standard exists is refused.
                phone.Bar("修改");
                phone.Type("morningT", "10");
                phone.Bar("保存");
                phone.Type("noonT", "2.25");
                phone.Bar("修改");
                // The edit keeps id 1 and stores noon as 2.25 alongside morning 10.
                AssertStandard(AppDriver.Records(Price.standrdfileName).Single(), "1", "10", "2.25", "0", "0", "10");

                phone.Bar("删除");

                Assert.Equal(new[] { "请先设置标准!", "设置成功!", "修改成功！", "删除标准成功!" }, phone.Messages);
                Assert.Empty(AppDriver.Records(Price.standrdfileName));
                // Delete also empties the boxes.
                Assert.Equal(new[] { "", "", "", "" }, phone.Texts(Boxes));
                phone.Bar("返回");
                Assert.IsType<MainPage>(phone.Page);
            }
        }

        /// <summary>
        /// Compares the id, then the amounts in the order of Amounts.
        /// </summary>
        private static void AssertStandard(System.Xml.Linq.XElement standard, string id, params string[] amounts)
        {
            Assert.Equal(id, (string)standard.Attribute("id"));
            Assert.Equal(amounts, AppDriver.Values(standard, Amounts));
        }

        [Theory]
        [InlineData("//SetCommonSettings.xaml", "morningT")]
        [InlineData("//Price.xaml?time=20270301", "morningTxt")]
        [InlineData("//DetailedPay.xaml?title=morning&time=20270301", "textOne")]
        public void LeavingAnAmountBoxKeepsOnlyASignedDecimal(string page, string box)
        {
            using (var phone = new AppDriver())
            {
                // Opening Price first creates both record files before the page under test loads.
                phone.Open("//Price.xaml?time=20270301");
                phone.Open(page);
                foreach (var typed in new[] { new[] { "12", "12" }, new[] { "-3.5", "-3.5" }, new[] { "5.", "5." },
                    new[] { "", "00.00" }, new[] { ".5", "00.00" }, new[] { "abc", "00.00" } })
                {
                    phone.Type(box, typed[0]);
                    Assert.Equal(typed[1], phone.Text(box));
                }
            }
        }
    }
}
