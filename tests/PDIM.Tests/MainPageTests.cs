/*
 * Checks the start page and the ways MainPage moves to the other pages. The first test reads the
 * start page from the WMAppManifest.xml copied next to the test binaries, so it follows whatever
 * page that manifest names. The others press MainPage's two buttons and set listBox1's
 * SelectedIndex in code, which navigates without a tap, and then check the page type and the query
 * each choice gives.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;
using CalendarControl;
using Xunit;

namespace PDIM.Tests
{
    public class MainPageTests
    {
        [Fact]
        public void ThePhoneOpensTheManifestsPageAndTheFrameBecomesTheRootVisual()
        {
            using (var phone = new AppDriver())
            {
                // Single throws unless exactly one DefaultTask element exists.
                string start = (string)XDocument.Load(Path.Combine(AppContext.BaseDirectory, "WMAppManifest.xml"))
                    .Descendants("DefaultTask").Single().Attribute("NavigationPage");
                // Nothing is the root visual until the first navigation; after it, the root frame
                // is.
                Assert.Null(phone.App.RootVisual);

                phone.Open(start);

                Assert.IsType<MainPage>(phone.Page);
                Assert.Same(phone.App.RootFrame, phone.App.RootVisual);
            }
        }

        [Fact]
        public void TheButtonsOpenTheCalendarAndTheStandardDay()
        {
            using (var phone = new AppDriver())
            {
                phone.Open("MainPage.xaml");
                phone.Tap("toCalender");
                Assert.IsType<Calender>(phone.Page);

                phone.Back();
                phone.Tap("toSetCommonSettings");
                Assert.IsType<SetCommonSettings>(phone.Page);
            }
        }

        [Fact]
        public void TheListOpensPriceAndShowPriceForTodayTheOtherPagesAsTheyAreAndWarnsOnNoSelection()
        {
            using (var phone = new AppDriver())
            {
                // The time the first two list choices pass, in the same yyyyMMdd form.
                string today = DateTime.Now.ToString("yyyyMMdd");
                phone.Open("MainPage.xaml");
                ListBox list = phone.Find<ListBox>("listBox1");

                // Setting SelectedIndex raises the selection change that navigates.
                list.SelectedIndex = 0;
                Assert.IsType<Price>(phone.Page);
                Assert.Equal(today, phone.Query("time"));
                phone.Back();
                list.SelectedIndex = 1;
                Assert.IsType<ShowPrice>(phone.Page);
                Assert.Equal(today, phone.Query("time"));
                phone.Back();
                list.SelectedIndex = 2;
                Assert.IsType<Calender>(phone.Page);
                phone.Back();
                list.SelectedIndex = 3;
                Assert.IsType<SetCommonSettings>(phone.Page);
                // The fourth choice passes no query, and none of the four choices shows a message.
                Assert.Empty(phone.Page.NavigationContext.QueryString);
                Assert.Empty(phone.Messages);

                phone.Back();
                // -1 clears the selection; that change also runs and gives the only warning.
                list.SelectedIndex = -1;
                Assert.Equal(new[] { "请选择正确选项" }, phone.Messages);
            }
        }
    }
}
