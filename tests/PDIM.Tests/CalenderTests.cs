/*
 * Drives the calendar page through AppDriver and checks its day cells, its month navigation and
 * the pages that a tapped day or the app bar opens. Each cell is a Border in CalendarWrapPanel
 * that holds a Button named "Day" plus the day number, and that panel is the only item of
 * CalendarListBox. The first test follows the current date. The second steps from the current
 * month to February 2027, so it does not depend on when it runs.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using Xunit;

namespace PDIM.Tests
{
    public class CalenderTests
    {
        /// <summary>
        /// Returns the cells in panel order, so index i holds day i + 1; the cast throws if any
        /// child is not a Border.
        /// </summary>
        private static Border[] Cells(AppDriver phone)
        {
            return phone.Find<WrapPanel>("CalendarWrapPanel").Children.Cast<Border>().ToArray();
        }

        [Fact]
        public void TheMonthShowsADayButtonForEachDayWithTodaysCellOrange()
        {
            using (var phone = new AppDriver())
            {
                // Read before the page opens, so the header and cell checks use the same date the
                // page is expected to use.
                DateTime now = DateTime.Now;
                phone.Open("//Calender.xaml");

                // The expected header is the year and the month, each followed by its label, with
                // a trailing space, exactly as the format string builds it.
                Assert.Equal(string.Format("{0:yyyy年 MM月 }", now), phone.Text("MonthYear"));
                Border[] cells = Cells(phone);
                Assert.Equal(DateTime.DaysInMonth(now.Year, now.Month), cells.Length);
                Assert.Same(phone.Find<WrapPanel>("CalendarWrapPanel"), phone.Find<ListBox>("CalendarListBox").Items.Single());
                // Today's cell sits at index Day - 1, because the cells start at day 1.
                Button today = (Button)cells[now.Day - 1].Child;
                Assert.Equal("Day" + now.Day, today.Name);
                Assert.Equal(now.Day.ToString(), today.Content);
                Assert.Same(phone.Page.Resources["TodayHasDataButtonStyle"], today.Style);
                // Today's cell background is the ARGB colour 255, 255, 165, 0.
                Assert.Equal(Color.FromArgb(255, 255, 165, 0), ((SolidColorBrush)cells[now.Day - 1].Background).Color);
                // now.Day % cells.Length is the index of the next day, and wraps to day 1 on the
                // month's last day: on the 31st of a 31-day month it gives 0. So this is always a
                // cell other than today's, and it must have the plain colour.
                Assert.Equal(Color.FromArgb(0xFF, 0x67, 0xb7, 0xd4), ((SolidColorBrush)cells[now.Day % cells.Length].Background).Color);
            }
        }

        [Fact]
        public void TheMonthMovesBackAndOnAndATappedDayOpensShowPriceForThatDay()
        {
            using (var phone = new AppDriver())
            {
                DateTime now = DateTime.Now;
                phone.Open("//Calender.xaml");
                // months is the number of steps from the current month to February 2027. With
                // now.Year one below 2027 and now.Month 6, it is 12 + 2 - 6 = 8 taps of NextBtn; a
                // negative count taps PrevBtn instead, and zero taps nothing.
                int months = (2027 - now.Year) * 12 + 2 - now.Month;
                for (int i = 0; i < Math.Abs(months); i++)
                    phone.Tap(months > 0 ? "NextBtn" : "PrevBtn");
                Assert.Equal("2027年 02月 ", phone.Text("MonthYear"));

                phone.Tap("PrevBtn");
                Assert.Equal("2027年 01月 ", phone.Text("MonthYear"));
                Assert.Equal(31, Cells(phone).Length);
                phone.Tap("NextBtn");
                // February 2027 is not a leap year, so it has 28 cells, and the last one reads 28.
                Assert.Equal(28, Cells(phone).Length);
                Assert.Equal("28", ((Button)Cells(phone).Last().Child).Content);
                phone.Tap("NextBtn");
                Border[] march = Cells(phone);
                Assert.Equal(31, march.Length);
                // Cell 30 is the 31st; names follow the day number, not the index.
                Assert.Equal("Day31", ((Button)march[30].Child).Name);

                ((Button)march[6].Child).RaiseClick();
                // Clicking march[6], the seventh cell, opens ShowPrice with the date as yyyyMMdd
                // in the time query.
                Assert.IsType<ShowPrice>(phone.Page);
                Assert.Equal("20270307", phone.Query("time"));
                phone.Back();
                ((Button)march[30].Child).RaiseClick();
                // After Back the calendar still shows March, so the cells read earlier still work,
                // and the 31st gives 20270331.
                Assert.Equal("20270331", phone.Query("time"));
                phone.Back();
                phone.Bar("主页");
                Assert.IsType<MainPage>(phone.Page);
            }
        }
    }
}
