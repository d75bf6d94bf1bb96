/*
 * Shows and records six hourly expense amounts for one part of a day, kept as project elements in
 * an XML file in the app's isolated storage. On load the page reads the date and part of the day
 * from its query string, labels the six slots, and fills the six boxes from the matching record.
 * The entry button appends a new record and writes the part total to the day's first record; the
 * modify button rewrites an existing record and updates the same totals. Both totals paths finish
 * in ModifyDailymoney. The static showtime and timetitle fields are set on load and read by the
 * button handlers, so the load handler must run before them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using System.Text.RegularExpressions;

namespace PDIM
{
    public partial class DetailedPay : PhoneApplicationPage
    {
        /// <summary>
        /// Name of the single XML file in the store root; every read and write on this page opens
        /// it with OpenOrCreate.
        /// </summary>
        public static string myclassfileName = "\\DataSourceXml.xml";
        /// <summary>
        /// Date key from the "time" query value, compared with each project's createdate attribute
        /// and passed on to Price.xaml.
        /// </summary>
        private static string showtime;
        /// <summary>
        /// Part of the day from the "title" query value; it picks the slot labels and which detail
        /// record for the date belongs to this page.
        /// </summary>
        private static string timetitle;
        /// <summary>
        /// Set to 1 by the entry handler when a record for this date and part already exists; it
        /// decides both whether the file is written and whether totals are updated.
        /// </summary>
        private static int jj = 0;
        /// <summary>
        /// Set to 1 by the modify handler once it has rewritten a matching record; if it stays 0
        /// the user is asked to enter data first.
        /// </summary>
        private static int kk = 0;
        public DetailedPay()
        {
            InitializeComponent();
        }
        private void PhoneApplicationPage_Loaded_1(object sender, RoutedEventArgs e)
        {
          
            // Stored in static fields so that later button presses, which have no access to these
            // arguments, compare against the same values.
            timetitle = NavigationContext.QueryString["title"].ToString();
            showtime = NavigationContext.QueryString["time"].ToString();
            changeTime(timetitle);
            DateTime? dt = DateTime.Now;
            string sCurrDate = string.Format("{0:yyyyMMdd}", dt.Value);

            // This int.Parse runs outside the try block, so a time value that is not an integer
            // throws here instead of clearing the boxes.
            int timeworld = int.Parse(showtime);
            int today = int.Parse(sCurrDate);

            try
            {
                // If the file does not exist yet, OpenOrCreate makes an empty one; XDocument.Load
                // then throws on the empty stream and the catch block leaves the boxes blank.
                using (IsolatedStorageFile userStoreForApplication = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(DetailedPay.myclassfileName, FileMode.OpenOrCreate, userStoreForApplication))
                    {


                        XDocument document = XDocument.Load(fileStream);                                                             
                        // Deferred query; Count and the foreach each walk the document again.
                        IEnumerable<XElement> projects = from el in document.Descendants("project")
                                                         where el.Attribute("createdate").Value.ToString() == showtime
                                                         select el;
                        int count = projects.Count();

                        foreach (XElement xElement in projects)
                        {
                            // Elements without a timetitle attribute are passed over, so only
                            // records that carry a part of the day can fill the boxes.
                            if (xElement.Attribute("timetitle") != null)
                            {
                                // If several records match the date and part, each overwrites the
                                // boxes in turn and the last one in document order is what remains
                                // shown.
                                if (xElement.Attribute("timetitle").Value == timetitle)
                                {

                                    // A record missing any of the six attributes makes Value throw
                                    // here, and the catch block then empties all six boxes.
                                    textOne.Text = xElement.Attribute("textOne").Value;
                                    textTwo.Text = xElement.Attribute("textTwo").Value;
                                    textThree.Text = xElement.Attribute("textThree").Value;
                                    textFour.Text = xElement.Attribute("textFour").Value;
                                    textFive.Text = xElement.Attribute("textFive").Value;
                                    textSix.Text = xElement.Attribute("textSix").Value;

                                }
                            } 
                        }

                        // The read stream is closed before the delete so the file can be removed
                        // and recreated; the unchanged document is then written back with an XML
                        // declaration and indentation.
                        fileStream.Close();
                        fileStream.Dispose();
                        userStoreForApplication.DeleteFile(DetailedPay.myclassfileName);
                        using (IsolatedStorageFileStream fileStream2 = new IsolatedStorageFileStream(DetailedPay.myclassfileName, FileMode.OpenOrCreate, userStoreForApplication))
                        {
                            using (XmlWriter xw = XmlWriter.Create(fileStream2, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = false }))
                            {
                                document.WriteTo(xw);
                                xw.Close();
                                xw.Dispose();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Reached on any failure above, such as an empty or malformed file or a missing
                // attribute; every box is cleared instead of showing a partial record.
                textOne.Text = "";
                textTwo.Text = "";
                textThree.Text = "";
                textFour.Text = "";
                textFive.Text = "";
                textSix.Text = "";
            }
        }

        /// <summary>
        /// Sets the six slot labels to one-hour ranges for the given part of the day. Any title
        /// other than "morning", "noon" or "afternoon" takes the default branch, so "evening" shows
        /// 23:00-24:00 through 4:00-5:00.
        /// </summary>
        private void changeTime(string timetitle) {
           switch(timetitle)
           {
               case "morning":
                   textBlock1.Text = "5:00-6:00";
                   textBlock2.Text = "6:00-7:00";
                   textBlock3.Text = "7:00-8:00";
                   textBlock4.Text = "8:00-9:00";
                   textBlock5.Text = "9:00-10:00";
                   textBlock6.Text = "10:00-11:00";
                   break;
               case "noon":
                   textBlock1.Text = "11:00-12:00";
                   textBlock2.Text = "12:00-13:00";
                   textBlock3.Text = "13:00-14:00";
                   textBlock4.Text = "14:00-15:00";
                   textBlock5.Text = "15:00-16:00";
                   textBlock6.Text = "16:00-17:00";
                   break;
               case "afternoon":
                   textBlock1.Text = "17:00-18:00";
                   textBlock2.Text = "18:00-19:00";
                   textBlock3.Text = "19:00-20:00";
                   textBlock4.Text = "20:00-21:00";
                   textBlock5.Text = "21:00-22:00";
                   textBlock6.Text = "22:00-23:00";
                   break;
               default:
                   textBlock1.Text = "23:00-24:00";
                   textBlock2.Text = "24:00-1:00";
                   textBlock3.Text = "1:00-2:00";
                   textBlock4.Text = "2:00-3:00";
                   textBlock5.Text = "3:00-4:00";
                   textBlock6.Text = "4:00-5:00";
                   break;
           }
        }
        /// <summary>
        /// Recomputes dailymoney on the first element of the sequence as the sum of its four part
        /// totals. It acts only when that element already has a dailymoney attribute; then all four
        /// part attributes must exist and parse, or float.Parse throws. Example: morning 12.5, noon
        /// 30, afternoon 0 and evening 7.5 give 50. Callers set the new part total on the same
        /// element first, so the sum includes it.
        /// </summary>
        private static void ModifyDailymoney(IEnumerable<XElement> getmoney)
        {
            if (getmoney.First().Attribute("dailymoney") != null)
            {
                float morning = float.Parse(getmoney.First().Attribute("morningmoney").Value);
                float noon    = float.Parse(getmoney.First().Attribute("noonmoney"   ).Value);
                float after   = float.Parse(getmoney.First().Attribute("afternoonmoney").Value);
                float evening = float.Parse(getmoney.First().Attribute("eveningmoney").Value);
                float total = morning + noon + after + evening;
                getmoney.First().SetAttributeValue("dailymoney", total);           
            }

        }

        /// <summary>
        /// Runs when a box loses focus. An empty box becomes "00.00". Text with a point gets "00"
        /// appended before the check, so "5." is tested as "5.00" and passes, while the box keeps
        /// "5.". Text that fails the pattern (optional sign, digits, optional fraction after a
        /// point), such as "abc" or ".5", which is tested as ".500", is replaced by "00.00".
        /// </summary>
        private void textOne_LostFocus(object sender, RoutedEventArgs e)//点击其他区域时
        {
            Regex regex = new Regex(@"^[-+]?\d+(\.\d+)?$", RegexOptions.None);
            string value=((TextBox)sender).Text;
            if (value == null || value == "")
            {
                ((TextBox)sender).Text = "00.00";

            }
            if (value.Contains("."))
            {
                value = value + "00";
                
            }
            if (!regex.IsMatch(value))
            {
                ((TextBox)sender).Text = "00.00";
            }    
            

        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)//跳转
        {
            // Opens Price.xaml for the same date, carrying showtime in the query string.
            base.NavigationService.Navigate(new Uri("//Price.xaml?time=" + showtime, UriKind.Relative));
        }

        private void ApplicationBarIconButton_Click_1(object sender, EventArgs e)//录入事件
        {
            // Empty boxes become "0" so that Single.Parse below does not throw on "". Any other
            // text that cannot be parsed shows a message and saves nothing.
            this.ToZero();
            if (!BoxesParse())
            {
                return;
            }
            // The values are read again from the query string; they equal the static fields set on
            // load.
            DataSourceClass dataSourceClass = new DataSourceClass
            {
                _createdate = NavigationContext.QueryString["time"].ToString(),
                _timetitle = NavigationContext.QueryString["title"].ToString(),

                _textOne = Single.Parse(textOne.Text),
                _textTwo = Single.Parse(textTwo.Text),
                _textThree = Single.Parse(textThree.Text),
                _textFour = Single.Parse(textFour.Text),
                _textFive = Single.Parse(textFive.Text),
                _textSix = Single.Parse(textSix.Text)

            };

            // The six amounts are stored as floats, so "3.50" in a box is written as 3.5.
            XElement project = new XElement("project",
                new XAttribute("createdate", dataSourceClass._createdate),
                new XAttribute("timetitle", dataSourceClass._timetitle),

                new XAttribute("textOne", dataSourceClass._textOne),
                new XAttribute("textTwo", dataSourceClass._textTwo),
                new XAttribute("textThree", dataSourceClass._textThree),
                new XAttribute("textFour", dataSourceClass._textFour),
                new XAttribute("textFive", dataSourceClass._textFive),
                new XAttribute("textSix", dataSourceClass._textSix)
                );


            using (IsolatedStorageFile userStoreForApplication = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(DetailedPay.myclassfileName, FileMode.OpenOrCreate, userStoreForApplication))
                {


                    XDocument document = XDocument.Load(fileStream);


                    // Same date filter as on load; the loop below looks for a record that already
                    // has this part of the day.
                    IEnumerable<XElement> projects = from el in document.Descendants("project")
                                                     where el.Attribute("createdate").Value.ToString() == showtime
                                                     select el;

                    // Reset on each press, so a duplicate found on an earlier press does not block
                    // this one.
                    jj = 0;
                    foreach (XElement xElement in projects)
                    {
                        if (xElement.Attribute("timetitle") != null)
                        {
                            if (xElement.Attribute("timetitle").Value == timetitle)
                            {
                                MessageBox.Show("请勿重复录入！");
                                jj = 1;
                                break;
                            }
                        }

                    }
                    // The new project is appended only when no entry exists for this date and part
                    // of the day; a repeat press only warns and leaves the totals as they are.
                    if (jj != 1)
                    {
                        // The new record goes under the root element named projects, after any
                        // existing records.
                        document.Element("projects").Add(project);
                        // The read stream is closed before a second stream writes the grown
                        // document from the start of the file.
                        fileStream.Close();
                        fileStream.Dispose();
                        using (IsolatedStorageFileStream fileStream2 = new IsolatedStorageFileStream(DetailedPay.myclassfileName, FileMode.OpenOrCreate, userStoreForApplication))
                        {
                            using (XmlWriter xw = XmlWriter.Create(fileStream2, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = false }))
                            {
                                document.WriteTo(xw);
                                xw.Close();
                                xw.Dispose();
                            }
                        }
                    }
                }
            }
            // On a duplicate the file was left untouched, and the part total is not recalculated
            // either.
            if (jj == 1)
            {
                return;
            }

            /*
             * 一天总开销
             */
            float dailymoney;
            // The part total is the sum of the six boxes; for example 1, 2, 3, 4, 5 and 6 give 21.
            dailymoney = float.Parse(textOne.Text) + float.Parse(textTwo.Text) +
            float.Parse(textThree.Text) + float.Parse(textFour.Text) +
            float.Parse(textFive.Text) + float.Parse(textSix.Text);
            // The file is opened and loaded again so the totals are written to the document that
            // now holds the new record.
            using (IsolatedStorageFile userStoreForApplication2 = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream writeFileStream = new IsolatedStorageFileStream(DetailedPay.myclassfileName, FileMode.OpenOrCreate, userStoreForApplication2))
                {

                    XDocument document = XDocument.Load(writeFileStream);
                    // The title chooses which of the four part attributes receives the total.
                    // Another title changes nothing, though the file is still rewritten and
                    // success is reported.
                    if (NavigationContext.QueryString["title"].ToString() == "morning")
                    {
                        // At least one element matches, because the record just appended carries
                        // this date, so First() cannot fail here. It returns the earliest record
                        // for the date in document order.
                        IEnumerable<XElement> writemoneyitems = from el in document.Descendants("project")
                                                                where el.Attribute("createdate").Value.ToString() == NavigationContext.QueryString["time"].ToString()
                                                                select el;
                        // If no earlier record exists for the date, First() is the new detail
                        // record; it has no dailymoney attribute, so ModifyDailymoney leaves it as
                        // it is.
                        writemoneyitems.First().SetAttributeValue("morningmoney", dailymoney);
                        ModifyDailymoney(writemoneyitems);
                    }
                    else if (NavigationContext.QueryString["title"].ToString() == "noon")
                    {
                        IEnumerable<XElement> writemoneyitems = from el in document.Descendants("project")
                                                                where el.Attribute("createdate").Value.ToString() == NavigationContext.QueryString["time"].ToString()
                                                                select el;
                        writemoneyitems.First().SetAttributeValue("noonmoney", dailymoney);
                        ModifyDailymoney(writemoneyitems);
                    }

                    else if (NavigationContext.QueryString["title"].ToString() == "afternoon")
                    {
                        IEnumerable<XElement> writemoneyitems = from el in document.Descendants("project")
                                                                where el.Attribute("createdate").Value.ToString() == NavigationContext.QueryString["time"].ToString()
                                                                select el;
                        writemoneyitems.First().SetAttributeValue("afternoonmoney", dailymoney);
                        ModifyDailymoney(writemoneyitems);
                    }
                    else if (NavigationContext.QueryString["title"].ToString() == "evening")
                    {
                        IEnumerable<XElement> writemoneyitems = from el in document.Descendants("project")
                                                                where el.Attribute("createdate").Value.ToString() == NavigationContext.QueryString["time"].ToString()
                                                                select el;
                        writemoneyitems.First().SetAttributeValue("eveningmoney", dailymoney);
                        ModifyDailymoney(writemoneyitems);
                    }



                    // As on load, the stream is closed and the file deleted, then recreated and
                    // rewritten from the updated document.
                    writeFileStream.Close();
                    writeFileStream.Dispose();
                    userStoreForApplication2.DeleteFile(DetailedPay.myclassfileName);
                    using (IsolatedStorageFileStream fileStream3 = new IsolatedStorageFileStream(DetailedPay.myclassfileName, FileMode.OpenOrCreate, userStoreForApplication2))
                    {
                        using (XmlWriter xw = XmlWriter.Create(fileStream3, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = false }))
                        {
                            document.WriteTo(xw);
                            xw.Close();
                            xw.Dispose();
                            // The success message is shown only after the whole document has been
                            // written.
                            MessageBox.Show("详细支出录入成功!");
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Replaces only exactly empty text with "0"; a box holding just spaces is left for
        /// BoxesParse to reject.
        /// </summary>
        private void ToZero()
        {
            //按Save 前把权为空的变成0，防止有空的情况出现
            if (textOne.Text == "")
            {
                textOne.Text = "0";
            }
            if (textTwo.Text == "")
            {
                textTwo.Text = "0";
            }
            if (textThree.Text == "")
            {
                textThree.Text = "0";
            }
            if (textFour.Text == "")
            {
                textFour.Text = "0";
            }
            if (textFive.Text == "")
            {
                textFive.Text = "0";
            }
            if (textSix.Text == "")
            {
                textSix.Text = "0";
            }
        }
        /// <summary>
        /// The app bar takes no focus, so a box that still has it reaches 录入 and 修改 unchecked.
        /// Text that does not parse shows a message, and the press then saves nothing.
        /// </summary>
        private bool BoxesParse()
        {
            // The parsed value is thrown away; only whether all six boxes parse matters, and the
            // && chain stops at the first box that fails.
            float value;
            if (float.TryParse(textOne.Text, out value) && float.TryParse(textTwo.Text, out value) &&
                float.TryParse(textThree.Text, out value) && float.TryParse(textFour.Text, out value) &&
                float.TryParse(textFive.Text, out value) && float.TryParse(textSix.Text, out value))
            {
                return true;
            }
            MessageBox.Show("请输入正确的金额！");
            return false;
        }
        /// <summary>
        /// Unlike the entry handler, this rewrites a record that already exists and never adds one.
        /// </summary>
        private void ApplicationBarIconButton_Click_2(object sender, EventArgs e)//修改事件
        {

            using (IsolatedStorageFile userStoreForApplication = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(DetailedPay.myclassfileName, FileMode.OpenOrCreate, userStoreForApplication))
                {
                    // Validation runs with the file already open; returning early here still
                    // closes it through the using blocks.
                    this.ToZero();
                    if (!BoxesParse())
                    {
                        return;
                    }
                    XDocument document = XDocument.Load(fileStream);
                    // Selected by date only. The loop finds this part's detail record, which takes
                    // the six boxes; the part total and dailymoney go to First(), the day's record.
                    IEnumerable<XElement> updateitem = from el in document.Descendants("project")
                                                       where el.Attribute("createdate").Value.ToString() == NavigationContext.QueryString["time"].ToString()
                                                       select el;
                    // Same six-box sum as in the entry handler; it becomes the new total for this
                    // part of the day.
                    float dailymoney = float.Parse(textOne.Text) + float.Parse(textTwo.Text) +
                        float.Parse(textThree.Text) + float.Parse(textFour.Text) +
                        float.Parse(textFive.Text) + float.Parse(textSix.Text);
                    // Reset on each press so the final message reflects only this attempt.
                    kk = 0;
                    foreach (XElement xElement in updateitem)
                    {
                        if (xElement.Attribute("timetitle") != null)
                        {
                            
                            if (xElement.Attribute("timetitle").Value == timetitle)
                            {
                                // The box text is stored as typed, for example "3.50", rather than
                                // in the float form the entry handler writes.
                                xElement.SetAttributeValue("textOne", textOne.Text);
                                xElement.SetAttributeValue("textTwo", textTwo.Text);
                                xElement.SetAttributeValue("textThree", textThree.Text);
                                xElement.SetAttributeValue("textFour", textFour.Text);
                                xElement.SetAttributeValue("textFive", textFive.Text);
                                xElement.SetAttributeValue("textSix", textSix.Text);
                                // Builds the part-total attribute name from the title, for example
                                // "noon" gives "noonmoney", matching the names the entry handler
                                // writes.
                                string totalmoney = timetitle + "money";
                                updateitem.First().SetAttributeValue(totalmoney, dailymoney);
                                //每个支出事件修改后，都更新一天支出
                                ModifyDailymoney(updateitem);
                                // The document is already in memory, so the loop can continue
                                // after the file stream is closed; the file is deleted and
                                // rewritten from the updated document.
                                fileStream.Close();
                                fileStream.Dispose();
                                userStoreForApplication.DeleteFile(DetailedPay.myclassfileName);
                                using (IsolatedStorageFileStream fileStream2 = new IsolatedStorageFileStream(DetailedPay.myclassfileName, FileMode.OpenOrCreate, userStoreForApplication))
                                {
                                    using (XmlWriter xw = XmlWriter.Create(fileStream2, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = false }))
                                    {
                                        document.WriteTo(xw);
                                        xw.Close();
                                        xw.Dispose();
                                        MessageBox.Show("修改成功！");
                                        // Marks that a matching record was found and saved.
                                        kk = 1;
                                    }
                                }
                            }
                        }

                    }

                    // No record for this date carried the current timetitle, so nothing was
                    // changed or written.
                    if (kk != 1)
                    {
                        MessageBox.Show("请先录入数据！"); 
                    }
                }
            }
        }




        private void appbarmenuitem1_Click(object sender, EventArgs e)
        {
            // Goes back to the main page without saving the boxes.
            base.NavigationService.Navigate(new Uri("//MainPage.xaml", UriKind.Relative));
        }

        private void appbarmenuitem2_Click(object sender, EventArgs e)
        {
            //清空内容

            textOne.Text = "";
            // Blank boxes are turned into "0" by ToZero on the next entry or modify press.
            textTwo.Text = "";
            textThree.Text = "";
            textFour.Text = "";
            textFive.Text = "";
            textSix.Text = "";
        }
    }
    
}
