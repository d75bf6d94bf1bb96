/*
 * Covers the page that edits four part amounts for the date in the time query. It keeps one record
 * per day in Price.myclassfileName and takes the standard from Price.standrdfileName as defaults.
 * Tests type into the four boxes and press the save, edit, help and summary bar items and the home
 * and reset menu items. Then they compare messages, stored attributes and box texts, and reach
 * DetailedPay through the part buttons.
 */
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Xunit;

namespace PDIM.Tests
{
    public class PriceTests
    {
        private static readonly string[] Boxes = { "morningTxt", "noonTxt", "afternoonTxt", "eveningTxt" };
        /// <summary>
        /// Attribute order of a day record as the asserts read it: date, the four parts, then the
        /// day total.
        /// </summary>
        private static readonly string[] Amounts = { "createdate", "morningmoney", "noonmoney", "afternoonmoney", "eveningmoney", "dailymoney" };

        [Fact]
        public void SaveAddsTheDayOnceWithItsTotal()
        {
            using (var phone = new AppDriver())
            {
                phone.Open("//Price.xaml?time=20270301");
                phone.Type("morningTxt", "3.5");
                phone.Type("noonTxt", "12");
                phone.Type("eveningTxt", "20");

                phone.Bar("save");
                // A second save of the same day is refused, and one record remains.
                phone.Bar("save");

                Assert.Equal(new[] { "成功录入信息！", "请勿重复录入！" }, phone.Messages);
                XElement day = AppDriver.Records(Price.myclassfileName).Single();
                // noon was never typed and is stored as 0; the total is 3.5 + 12 + 20 = 35.5.
                Assert.Equal(new[] { "20270301", "3.5", "12", "0", "20", "35.5" }, AppDriver.Values(day, Amounts));
            }
        }

        /// <summary>
        /// The app bar takes no focus, so the box still holds the text as typed.
        /// </summary>
        [Fact]
        public void SaveOrEditWithABoxThatDoesNotParseSavesNothing()
        {
            using (var phone = new AppDriver())
            {
                phone.Open("//Price.xaml?time=20270301");
                phone.Find<TextBox>("noonTxt").Text = "abc";

                phone.Bar("save");

                // A box that does not parse stops the save, and no day record is written.
                Assert.Empty(AppDriver.Records(Price.myclassfileName));
                phone.Type("noonTxt", "2");
                phone.Bar("save");
                phone.Find<TextBox>("noonTxt").Text = "abc";

                phone.Bar("edit");

                Assert.Equal(new[] { "请输入正确的金额！", "成功录入信息！", "请输入正确的金额！" }, phone.Messages);
                // The failed edit left the saved noonmoney of 2.
                Assert.Equal("2", AppDriver.Values(AppDriver.Records(Price.myclassfileName).Single(), "noonmoney").Single());
            }
        }

        [Fact]
        public void LoadedMakesBothFilesAndShowsTheDayElseTheStandardElseNothing()
        {
            using (var phone = new AppDriver())
            {
                phone.Open("//Price.xaml?time=20270301");
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Loading the page creates both files before anything is saved.
                    Assert.True(store.FileExists(Price.myclassfileName));
                    Assert.True(store.FileExists(Price.standrdfileName));
                }
                // The date from time=20270301 is shown as yyyy/MM/dd.
                Assert.Equal("2027/03/01", phone.Text("timeBlock"));
                // With no day record and no standard, all four boxes stay empty.
                Assert.Equal(new[] { "", "", "", "" }, phone.Texts(Boxes));

                phone.Open("//SetCommonSettings.xaml");
                phone.Type("morningT", "7");
                phone.Bar("保存");
                phone.Open("//Price.xaml?time=20270302");
                // A day without its own record takes the standard; parts the standard left unset
                // show "0".
                Assert.Equal(new[] { "7", "0", "0", "0" }, phone.Texts(Boxes));

                phone.Type("noonTxt", "4");
                phone.Bar("save");
                phone.Open("//Price.xaml?time=20270302");
                // Once the day is saved, its own record is shown: noon 4 as saved, morning 7 as
                // taken from the standard.
                Assert.Equal(new[] { "7", "4", "0", "0" }, phone.Texts(Boxes));
            }
        }

        [Fact]
        public void EditNeedsTheDayThenOverwritesItsAmountsAndTotal()
        {
            using (var phone = new AppDriver())
            {
                phone.Open("//Price.xaml?time=20270301");
                // Edit before any save is refused with the message to enter data first.
                phone.Bar("edit");
                phone.Type("morningTxt", "10");
                phone.Bar("save");
                // The noon button leads to DetailedPay for noon, where 2.5 is entered as noon's
                // first hour.
                phone.Tap("buttonNoon");
                phone.Type("textOne", "2.5");
                phone.Bar("录入");
                phone.Back();
                phone.Type("morningTxt", "1");

                // Edit rewrites the day: morning 1, noon 2.5 from the part entry, total 1 + 2.5 =
                // 3.5; the noon part record follows the day.
                phone.Bar("edit");

                Assert.Equal(new[] { "请先录入数据！", "成功录入信息！", "详细支出录入成功!", "修改成功！" }, phone.Messages);
                XElement[] records = AppDriver.Records(Price.myclassfileName);
                Assert.Equal(new[] { "20270301", "1", "2.5", "0", "0", "3.5" }, AppDriver.Values(records[0], Amounts));
                Assert.Equal("noon", (string)records[1].Attribute("timetitle"));
            }
        }

        [Fact]
        public void ThePartButtonsSaveTheDaySilentlyAndOpenThatPart()
        {
            using (var phone = new AppDriver())
            {
                phone.Open("//Price.xaml?time=20270301");
                phone.Type("eveningTxt", "9");
                // Each part button opens DetailedPay with the lower-case part name as title and
                // the same time.
                foreach (string part in new[] { "Morning", "Noon", "Afternoon", "Evening" })
                {
                    phone.Tap("button" + part);
                    Assert.IsType<DetailedPay>(phone.Page);
                    Assert.Equal(part.ToLowerInvariant(), phone.Query("title"));
                    Assert.Equal("20270301", phone.Query("time"));
                    phone.Back();
                }

                // The saves made before each navigation show no message, and four taps still leave
                // one record, with evening 9 and a total of 9.
                Assert.Empty(phone.Messages);
                XElement day = AppDriver.Records(Price.myclassfileName).Single();
                Assert.Equal(new[] { "20270301", "0", "0", "0", "9", "9" }, AppDriver.Values(day, Amounts));
            }
        }

        [Fact]
        public void HelpSummaryHomeAndReset()
        {
            using (var phone = new AppDriver())
            {
                phone.Open("//Price.xaml?time=20270301");
                phone.Bar("help");
                // Help shows helpGrid and button1 and hides ContentPanel; button1 reverses all
                // three.
                Assert.Equal(Visibility.Visible, phone.Find<Grid>("helpGrid").Visibility);
                Assert.Equal(Visibility.Visible, phone.Find<Button>("button1").Visibility);
                Assert.Equal(Visibility.Collapsed, phone.Find<Grid>("ContentPanel").Visibility);
                phone.Tap("button1");
                Assert.Equal(Visibility.Collapsed, phone.Find<Grid>("helpGrid").Visibility);
                Assert.Equal(Visibility.Collapsed, phone.Find<Button>("button1").Visibility);
                Assert.Equal(Visibility.Visible, phone.Find<Grid>("ContentPanel").Visibility);

                phone.Bar("summary");
                Assert.IsType<ShowPrice>(phone.Page);
                Assert.Equal("20270301", phone.Query("time"));
                phone.Back();
                phone.Menu("home");
                Assert.IsType<MainPage>(phone.Page);
                phone.Back();
                phone.Type("noonTxt", "3");
                phone.Menu("reset");
                // Reset sets the boxes to "0", where DetailedPay's clear empties them.
                Assert.Equal(new[] { "0", "0", "0", "0" }, phone.Texts(Boxes));
            }
        }
    }
}
