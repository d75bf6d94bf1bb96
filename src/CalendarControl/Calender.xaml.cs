/*
 * Shows one month as a grid of day buttons and lets the user move between months. _entryDate holds
 * the shown month and starts at the current date. OnChangeMonth shifts it by one month and calls
 * InitializeCalendar, which adds or removes bordered buttons until there is one per day, then
 * recolors them so today stands out. Clicking a day builds a yyyyMMdd value and navigates to
 * ShowPrice.xaml with it as the time query parameter.
 */
using System;
using System.Windows;  
using System.Windows.Controls;  
using System.Windows.Navigation;  
using System.Windows.Media;
using Microsoft.Phone.Controls;
  
namespace CalendarControl  
{
  public partial class Calender : PhoneApplicationPage
  {
      /// <summary>
      /// Only the year and month of this value are read, when drawing and when building a day's
      /// value, so its day and time of day don't matter.
      /// </summary>
      DateTime? _entryDate = DateTime.Now;  
  
      /// <summary>  
      /// Constructor  
      /// </summary>  
      public Calender()  
      {  
          InitializeComponent();  
  
          InitializeCalendar(_entryDate.Value);  
      }  
  
      /// <summary>  
      /// Navigate between months of the year.  
      /// </summary>  
      /// <param name="sender">Button that triggered event.</param>  
      /// <param name="e">RouteEventArgs</param>  
      void OnChangeMonth(object sender, RoutedEventArgs e)  
      {  

  
          // Any button other than the one named NextBtn moves back a month.
          if (((Button)sender).Name == "NextBtn")
          {
              // AddMonths clamps the day to the target month's length, which does no harm because
              // only year and month are read later.
              _entryDate = _entryDate.Value.AddMonths(1);
          }
          else
          {
              _entryDate = _entryDate.Value.AddMonths(-1);
          }
          //日历数据源 隐藏  
          CalendarListBox.Visibility = Visibility.Collapsed;  
          //初始化整个日历控件  
          InitializeCalendar(_entryDate.Value);  
      }  
  
      /// <summary>  
      /// Initialize the calendar's button state and day sequence.  
      /// </summary>  
      /// <param name="entryDate">Presentday</param>  
      protected void InitializeCalendar(DateTime entryDate)  
      {  
          //设置当前年月显示  
          MonthYear.Text = String.Format("{0:yyyy年 MM月 }", _entryDate.Value);
          //获取当前时间的年份月份下有多少天数
          int count = DateTime.DaysInMonth(entryDate.Year, entryDate.Month);
          //获取panel下有几个子对象   
          int num = CalendarWrapPanel.Children.Count;
          //处理删减
          if (num > count)
          {
              // Trims from the end. Going from a 31-day month to a 30-day one, num is 31 and count
              // is 30, so one pass removes index 30, the Day31 cell.
              for (int i = 1; i <= num - count; i++)
              {
                  CalendarWrapPanel.Children.RemoveAt(num - i);
              }
          }
          else
          {
              //获取已有的控件个数
              int oldnum = num + 1;
              //创建时间控件引用
              Border b;
              // Appends cells numbered num+1 through count, so day d stays at index d-1. When num
              // equals count, nothing is added. Existing cells are reused across months and keep
              // their names and click handlers.
              for (int a = oldnum ; a <= count ; a ++)
              {
                  //创建时间控件
                  b = new Border();
                  b.Background = new SolidColorBrush(Color.FromArgb(0xFF,0x67,0xb7,0xd4));
                  b.Margin = new Thickness(0,0,5,5);
                  b.Width = 80;
                  b.Height = 80;
                  b.CornerRadius = new CornerRadius(20);
                  //时间控件内部的时间按钮
                  Button day = new Button();  
                  day.Name = "Day" + a;  
                  day.Content = a.ToString();
                  day.BorderBrush = new SolidColorBrush(Colors.Transparent);  
                  day.Width = 75;  
                  day.Height = 75;  
                  day.FontSize = 25;
                  b.Child = day;//将 “控件内的时间按钮” 加到 “时间控件” 中
                  day.Style = this.Resources["TodayHasDataButtonStyle"] as Style;
                  day.Click += this.day_Click;  
                  CalendarWrapPanel.Children.Add(b);  
              }
          }

          //循环。再对日期对应的控件进行样式处理
          for(int i =0;i< count;i ++)
          {
              // Children that aren't a Border give null through as and are skipped.
              Border border= (Border)CalendarWrapPanel.Children[i] as Border;

              if (border != null)
              {
                  //获取该时间控件内部的按钮控件
                  Button day = (Button)border.Child;
                  //获取指定的日期
                  DateTime sd = new DateTime(entryDate.Year, entryDate.Month, i + 1);

                  // Compares whole dates, so a cell is marked only when the shown month is the
                  // current one. Every other cell is reset to the default background, which clears
                  // a mark left from an earlier month.
                  if (sd.Date.CompareTo(DateTime.Now.Date) == 0)
                  {
                      border.Background = new SolidColorBrush(Color.FromArgb(255, 255, 165, 0));
                      day.Style = this.Resources["TodayHasDataButtonStyle"] as Style;

                  }
                  else
                  {
                      border.Background = new SolidColorBrush(Color.FromArgb(0xFF,0x67,0xb7,0xd4));
                  }
                  
              }
          }
          //更新UI显示布局
          CalendarWrapPanel.UpdateLayout();
          //显示日期数据源
          CalendarListBox.Visibility = Visibility.Visible;  
      }  
  
      /// <summary>  
      /// Calendar day click event.  
      /// </summary>  
      /// <param name="sender">Button that triggered event.</param>  
      /// <param name="e">RouteEventArgs</param>  
      private void day_Click(object sender, RoutedEventArgs e)  
      {  
          Button day = (Button)sender;
          // The year and month come from the shown month, not from the button; day 5 gives the
          // shown month's yyyyMM followed by 05.
          string time = string.Format("{0:yyyyMM}", _entryDate.Value);
          string day2 = day.Content.ToString();
          // Single-digit days get a leading zero so the value is always eight digits. The two
          // branches differ only in that padding.
          if (day2.Length == 1)
          {
              day2 = "0" + day2;
              string dime = time + day2;
              this.NavigationService.Navigate(new Uri("//ShowPrice.xaml?time=" + dime, UriKind.Relative));
          }
          else
          {
              string dime = time + day2;
              this.NavigationService.Navigate(new Uri("//ShowPrice.xaml?time=" + dime, UriKind.Relative));
          }
          
      }

      private void ApplicationBarIconButton_Click(object sender, EventArgs e)
      {
          this.NavigationService.Navigate(new Uri("//MainPage.xaml", UriKind.Relative));
      }
  }  
}
