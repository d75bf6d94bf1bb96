/*
 * Hosts the start page, which sends the user to other pages by button or by list choice. Two
 * buttons go straight to the calendar and settings pages. The list reads the target page URI from
 * the selected item's Tag and adds today's date as a yyyyMMdd time query parameter for the two
 * price pages. DataSourceClass is a plain container of date text and amounts with no behavior of
 * its own.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Controls;
using CalendarControl;

namespace PDIM
{
    public partial class MainPage : PhoneApplicationPage
    {
        public MainPage()
        {
            InitializeComponent();
        }

        private void toCalender_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("//Calender.xaml", UriKind.Relative));
        }

        private void toSetCommonSettings_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("//SetCommonSettings.xaml", UriKind.Relative));
        }

        private void listBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (listBox1.SelectedItem != null)
            {

                ListBoxItem item = (ListBoxItem)listBox1.SelectedItem;
                // Each list item must be a ListBoxItem with a non-null Tag holding a relative page
                // URI; otherwise the cast or ToString throws.
                string pageurl = item.Tag.ToString();
                // Both price pages receive today's date in the same eight-digit form the calendar
                // page sends, so they open on today without going through the calendar.
                if (pageurl == "//Price.xaml")
                {
                    DateTime? dt = DateTime.Now;
                    string dateTime = string.Format("{0:yyyyMMdd}", dt.Value);
                    this.NavigationService.Navigate(new Uri("//Price.xaml?time=" + dateTime, UriKind.Relative));
                    
                }
                else if (pageurl == "//ShowPrice.xaml")
                {
                    DateTime? dt = DateTime.Now;
                    string dateTime = string.Format("{0:yyyyMMdd}", dt.Value);
                    this.NavigationService.Navigate(new Uri("//ShowPrice.xaml?time=" + dateTime, UriKind.Relative));
                }
                else
                {
                    this.NavigationService.Navigate(new Uri(pageurl, UriKind.Relative));
                }
            }
            else
            {
                // Reached when SelectedItem is null; prompts the user to pick an entry.
                MessageBox.Show("请选择正确选项");
            }


        }

    }

    public class DataSourceClass
    {
        //创建时间
        public string createdate { get; set; }

        //早
        public float morningmoney { get; set; }

        //午
        public float noonmoney { get; set; }

        //下午
        public float afternoonmoney { get; set; }

        //晚
        public float eveningmoney { get; set; }

        //日消费
        public float dailymoney { get; set; }

        //id
        public int id { get; set; }

        public string _createdate { get; set; }

        public string _timetitle { get; set; }

        public float _textOne { get; set; }

        public float _textTwo { get; set; }

        public float _textThree { get; set; }

        public float _textFour { get; set; }

        public float _textFive { get; set; }

        public float _textSix { get; set; }
    }
}
