/*
 * Runs a per-day meal spending page. It takes a day key from the navigation query, shows four
 * amounts (morning, noon, afternoon, evening) for that day, and saves or edits them in an XML file
 * in isolated storage. The constructor first makes sure both XML files exist with an empty
 * projects root, so every later load finds a parseable document. On load, the amounts come from
 * the day's project element if one exists, otherwise from the id "1" element of the second file.
 * Saving and the four section buttons go through judgement, which adds a day entry only when none
 * exists, while editing changes the existing entry; every write serializes the whole document back
 * to its file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;



using System.IO;
using System.IO.IsolatedStorage;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Net.NetworkInformation;


namespace PDIM
{
    public partial class Price : PhoneApplicationPage
    {

        /// <summary>
        /// Main store of day entries. Each project element written here carries createdate, the
        /// four part amounts and their dailymoney sum. The path is relative to the application's
        /// isolated store.
        /// </summary>
        public static String myclassfileName = @"\DataSourceXml.xml";
        /// <summary>
        /// Second store, read on load only when the day has no entry; its project element with id
        /// "1" supplies the amounts shown in the boxes.
        /// </summary>
        public static String standrdfileName = @"\StandrdData.xml";


        /// <summary>
        /// Both files are created before the page loads because the Loaded handler and judgement
        /// call XDocument.Load on them, and an empty file would not parse.
        /// </summary>
        public Price()
        {
            InitializeComponent();
            BuildMyPhoneDataSchema();
            BuildMyPhoneDataSchema1();
        }

        /// <summary>
        /// 初始化数据存储使其表结构与项匹配。
        /// </summary>
        public static bool BuildMyPhoneDataSchema()
        {
            // Writes an empty projects root with a UTF-8 declaration only when the file is
            // missing, so existing entries are never overwritten; the method returns true on both
            // paths.
            using (IsolatedStorageFile foodianStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!foodianStore.FileExists(myclassfileName))
                {
                    //如果没有文件，则新建，根节点为projects
                    using (IsolatedStorageFileStream foodianStoreStream = new IsolatedStorageFileStream(myclassfileName, FileMode.OpenOrCreate, foodianStore))
                    {
                        XElement projects = new XElement("projects");
                        XDocument xdoc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), projects);
                        StreamWriter sw = new StreamWriter(foodianStoreStream);
                        xdoc.Save(sw);
                        sw.Close();
                        sw.Dispose();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 初始化数据存储使其表结构与项匹配。
        /// </summary>
        public static bool BuildMyPhoneDataSchema1()
        {
            // Same steps as BuildMyPhoneDataSchema for standrdfileName. The file it creates holds
            // no id "1" element, so until one is added, load leaves the four boxes empty.
            using (IsolatedStorageFile foodianStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!foodianStore.FileExists(standrdfileName))
                {
                    using (IsolatedStorageFileStream foodianStoreStream = new IsolatedStorageFileStream(standrdfileName, FileMode.OpenOrCreate, foodianStore))
                    {
                        XElement projects = new XElement("projects");
                        XDocument xdoc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), projects);
                        StreamWriter sw = new StreamWriter(foodianStoreStream);
                        xdoc.Save(sw);
                        sw.Close();
                        sw.Dispose();
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Day key from the time query value. It is static and set in Loaded, and every later
        /// handler here uses it as the createdate to match or write.
        /// </summary>
        private static string showtime;
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            timeBlock.Text = "";
            // The time value must be at least eight characters laid out as yyyyMMdd, or Substring
            // throws. Characters 0–3, 4–5 and 6–7 are shown joined by slashes.
            showtime = NavigationContext.QueryString["time"].ToString();
            timeBlock.Text = showtime.Substring(0, 4) + "/" + showtime.Substring(4,2) + "/" + showtime.Substring(6,2);

            //获取现在的时间
            DateTime? nowdate = System.DateTime.Now;
            string nowdate1 = string.Format("{0:yyyyMMdd}", nowdate.Value);

            // int.Parse throws for a key that is not all digits, which ends the handler before any
            // box is filled.
            int showdate = int.Parse (showtime);
            int NOWDATE =int.Parse (nowdate1);


            // The store is disposed in the finally block and stays open across both file reads and
            // the rewrites below.
            IsolatedStorageFile foodianStore = IsolatedStorageFile.GetUserStoreForApplication();
            try
            {
                using (IsolatedStorageFileStream foodianStoreStream = new IsolatedStorageFileStream(myclassfileName, System.IO.FileMode.OpenOrCreate, foodianStore))
                {
                    var xDoc = XDocument.Load(foodianStoreStream);
                    morningTxt.Text = "";
                    // Every project element must carry a createdate attribute, because .Value on a
                    // missing one throws. The query is deferred, so Count and First each scan the
                    // document again.
                    var query = (
                                    from el in xDoc.Descendants("project")
                                    where (string)el.Attribute("createdate").Value == showtime
                                    select el);

                    // No entry for this day: the amounts come from the defaults file instead.
                    if (query.Count() == 0)
                    {
                        using (IsolatedStorageFileStream foodianStoreStream1 = new IsolatedStorageFileStream(standrdfileName, System.IO.FileMode.OpenOrCreate, foodianStore))
                        {
                            var xDoc1 = XDocument.Load(foodianStoreStream1);
                            // Every project in the defaults file needs an id attribute for this
                            // filter to run without throwing.
                            var query1 = (
                                from el in xDoc1.Descendants("project")
                                where (string)el.Attribute("id").Value == "1"
                                select (string)el.Attribute("morningmoney").Value);
                            if (query1.Count() != 0)
                            {
                                morningTxt.Text = query1.First().ToString();

                                // query2 to query4 repeat the id filter and take the first match,
                                // so all four boxes come from the same id "1" element as
                                // morningTxt.
                                var query2 = (
                                from el in xDoc1.Descendants("project")
                                where (string)el.Attribute("id").Value == "1"
                                select (string)el.Attribute("noonmoney").Value);
                                noonTxt.Text = query2.First().ToString();

                                var query3 = (
                                from el in xDoc1.Descendants("project")
                                where (string)el.Attribute("id").Value == "1"
                                select (string)el.Attribute("afternoonmoney").Value);
                                afternoonTxt.Text = query3.First().ToString();

                                var query4 = (
                                from el in xDoc1.Descendants("project")
                                where (string)el.Attribute("id").Value == "1"
                                select (string)el.Attribute("eveningmoney").Value);
                                eveningTxt.Text = query4.First().ToString();

                                // The stream is closed before DeleteFile so the file is no longer
                                // open when it is deleted; the enclosing using disposes it again,
                                // which does nothing further.
                                foodianStoreStream1.Close();
                                foodianStoreStream1.Dispose();
                                foodianStore.DeleteFile(standrdfileName);

                                // Recreating the file after the delete means it holds only the
                                // bytes written now. xDoc1 was not changed, so this stores the
                                // same elements, indented and with an XML declaration.
                                using (IsolatedStorageFileStream foodianStoreStream2 = new IsolatedStorageFileStream(standrdfileName, System.IO.FileMode.OpenOrCreate, foodianStore))
                                {
                                    XmlWriterSettings ws = new XmlWriterSettings();
                                    ws.Indent = true;
                                    ws.OmitXmlDeclaration = false;
                                    XmlWriter write = XmlWriter.Create(foodianStoreStream2, ws);
                                    xDoc1.WriteTo(write);
                                    write.Close();
                                    write.Dispose();
                                }
                            }
                            else
                            {
                                // With no id "1" element the boxes stay empty; TextIsNull turns
                                // them into "0" before a save.
                                morningTxt.Text = "";
                                noonTxt.Text = "";
                                afternoonTxt.Text = "";
                                eveningTxt.Text = "";
                            }
                        }
                    }
                    else
                    {
                        // The boxes take the stored attribute strings as written, so "12.5" shows
                        // as "12.5".
                        morningTxt.Text = query.First().Attribute("morningmoney").Value.ToString();

                        // query2 to query4 repeat the createdate filter and take First, so every
                        // box reads from the first entry for the day, the same one as morningTxt.
                        var query2 = (
                                    from el in xDoc.Descendants("project")
                                    where (string)el.Attribute("createdate").Value == showtime
                                    select (string)el.Attribute("noonmoney").Value);
                        noonTxt.Text = query2.First().ToString();

                        var query3 = (
                                    from el in xDoc.Descendants("project")
                                    where (string)el.Attribute("createdate").Value == showtime
                                    select (string)el.Attribute("afternoonmoney").Value);
                        afternoonTxt.Text = query3.First().ToString();

                        var query4 = (
                                    from el in xDoc.Descendants("project")
                                    where (string)el.Attribute("createdate").Value == showtime
                                    select (string)el.Attribute("eveningmoney").Value);
                        eveningTxt.Text = query4.First().ToString();

                        // Same close, delete and rewrite as the defaults branch. The document is
                        // unchanged, so the file is only reformatted.
                        foodianStoreStream.Close();
                        foodianStoreStream.Dispose();
                        foodianStore.DeleteFile(myclassfileName);

                        using (IsolatedStorageFileStream foodianStoreStream1 = new IsolatedStorageFileStream(myclassfileName, System.IO.FileMode.OpenOrCreate, foodianStore))
                        {
                            XmlWriterSettings ws = new XmlWriterSettings();
                            ws.Indent = true;
                            ws.OmitXmlDeclaration = false;
                            XmlWriter write = XmlWriter.Create(foodianStoreStream1, ws);
                            xDoc.WriteTo(write);
                            write.Close();
                            write.Dispose();
                        }
                    }
                }
            }
            finally
            {
                foodianStore.Dispose();
            }
        }

        /// <summary>
        /// Save button: empty boxes become "0", then judgement runs with x = 1 so its duplicate,
        /// bad-amount and success messages are shown.
        /// </summary>
        private void ApplicationBarIconButton_Click_1(object sender, EventArgs e)
        {
            TextIsNull();
           string createdate = showtime;
            int x = 1;
             judgement(createdate,x);
        }

        /// <summary>
        /// Only exactly empty text is replaced. Whitespace or other text is left for float.Parse to
        /// accept or reject.
        /// </summary>
        private void TextIsNull()
        {
            if (morningTxt.Text == "")
            {
                morningTxt.Text = "0";
            }
            if (noonTxt.Text == "")
            {
                noonTxt.Text = "0";
            }
            if (afternoonTxt.Text == "")
            {
                afternoonTxt.Text = "0";
            }
            if (eveningTxt.Text == "")
            {
                eveningTxt.Text = "0";
            }
        }

        /// <summary>
        /// Adds a day entry only when no project has the current createdate. x works as a quiet
        /// flag: any nonzero value shows the duplicate and bad-amount messages, and AddMoney shows
        /// success only for x == 1; the section buttons pass 0. The filter compares with the static
        /// showtime, which is what every caller passes as createdate.
        /// </summary>
        private void judgement(string createdate, int x)
        {
            using (IsolatedStorageFile foodianStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream foodianStoreStream = new IsolatedStorageFileStream(myclassfileName, FileMode.OpenOrCreate, foodianStore))
                {
                    // The stream stays open and is handed to AddMoney, which closes it before
                    // writing to the same file.
                    var xDoc = XDocument.Load(foodianStoreStream);
                    var query = (
                                from el in xDoc.Descendants("project")
                                where (string)el.Attribute("createdate").Value == showtime
                                select
                                    (string)el.Attribute("createdate").Value
                                );
                    // A box that does not parse as a float throws here. The catch ends the method
                    // with nothing saved, and the save button shows a message.
                    try
                    {
                        //检索文件
                        int isLegal = query.Count();
                        if (isLegal == 0)
                        {
                            // All four boxes are parsed before AddMoney, so one bad box leaves the
                            // file untouched. Example: boxes 12.5, 0, 8 and 3 give dailymoney
                            // 23.5.
                            float morningmoney = float.Parse(morningTxt.Text);
                            float noonmoney = float.Parse(noonTxt.Text);
                            float afternoonmoney = float.Parse(afternoonTxt.Text);
                            float eveningmoney = float.Parse(eveningTxt.Text);
                            float dailymoney = morningmoney + noonmoney + afternoonmoney + eveningmoney;
                            AddMoney(createdate, morningmoney, noonmoney, afternoonmoney, eveningmoney, dailymoney, foodianStoreStream, foodianStore, xDoc, x);
                        }
                        else
                        {
                            if (x!=0)
                            {
                                MessageBox.Show("请勿重复录入！");
                            }
                        }
                    }
                    catch (Exception)
                    {
                        if (x != 0)
                        {
                            MessageBox.Show("请输入正确的金额！");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Appends one project element built from the parsed amounts to the projects root, then
        /// writes the whole document back. The caller's stream is closed here because the file is
        /// reopened by name for writing; the caller's using later disposes the closed stream again.
        /// </summary>
        private void AddMoney(string createdate,float morningmoney, float noonmoney, float afternoonmoney, float eveningmoney, float dailymoney,IsolatedStorageFileStream iStream, IsolatedStorageFile iFile, XDocument myXDo,int x)
        {
            // DataSourceClass only carries the values into the XAttribute constructors here and is
            // not kept.
            DataSourceClass idcard = new DataSourceClass();
            idcard.createdate = createdate;
            idcard.morningmoney = morningmoney;
            idcard.noonmoney = noonmoney;
            idcard.afternoonmoney = afternoonmoney;
            idcard.eveningmoney = eveningmoney;
            idcard.dailymoney = dailymoney;

            XElement xE = new XElement("project",
                     new XAttribute("createdate", idcard.createdate),
                     new XAttribute("morningmoney", idcard.morningmoney),
                     new XAttribute("noonmoney", idcard.noonmoney),
                     new XAttribute("afternoonmoney", idcard.afternoonmoney),
                     new XAttribute("eveningmoney", idcard.eveningmoney),
                     new XAttribute("dailymoney", idcard.dailymoney)
                    );

            // Element("projects") finds the root created by BuildMyPhoneDataSchema; with a
            // different root name it returns null and Add throws.
            myXDo.Element("projects").Add(xE);


            iStream.Close();
            iStream.Dispose();
            // The document goes to a new stream on the same name through an indenting XmlWriter
            // that keeps the XML declaration.
            using (IsolatedStorageFileStream foodianStoreStream1 = new IsolatedStorageFileStream(myclassfileName, System.IO.FileMode.OpenOrCreate, iFile))
            {
                XmlWriterSettings ws = new XmlWriterSettings();
                ws.Indent = true;
                ws.OmitXmlDeclaration = false;
                XmlWriter write = XmlWriter.Create(foodianStoreStream1, ws);
                myXDo.WriteTo(write);
                write.Close();
                write.Dispose();
                // Only the save button passes 1, so the section buttons write the entry without
                // any message and navigate away.
                if (x == 1)
                {
                    MessageBox.Show("成功录入信息！");
                }
            }
        }

        /// <summary>
        /// Help view: shows helpGrid and button1 and hides the entry panel; button1_Click reverses
        /// all three.
        /// </summary>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {

            helpGrid.Visibility = System.Windows.Visibility.Visible;
            ContentPanel.Visibility = System.Windows.Visibility.Collapsed;
            button1.Visibility = System.Windows.Visibility.Visible;
        }

        private void ApplicationBarIconButton_Click_2(object sender, EventArgs e)
        {
            // Passes the same day key on, so the next page works on the same day.
            NavigationService.Navigate(new Uri("//ShowPrice.xaml?time=" + showtime, UriKind.Relative));
        }

        /// <summary>
        /// Edits the existing day entry in place. Unlike save, empty boxes are not turned into "0",
        /// so an empty box fails TryParse and nothing is changed.
        /// </summary>
        private void ApplicationBarIconButton_Click_3(object sender, EventArgs e)
        {
            using (IsolatedStorageFile foodianStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream foodianStoreStream = new IsolatedStorageFileStream(myclassfileName, FileMode.OpenOrCreate, foodianStore))
                {
                    var xDoc = XDocument.Load(foodianStoreStream);
                    // Filters by this page's own time query value rather than the static showtime.
                    var query = (
                                from el in xDoc.Descendants("project")
                                where (string)el.Attribute("createdate").Value == (string)NavigationContext.QueryString["time"].ToString()
                                select el);
                    float value;
                    if(query.Count() == 0)
                    {
                        MessageBox.Show("请先录入数据！");
                    }
                    // A box that does not parse shows a message, and the stored file keeps its old
                    // values.
                    else if (!float.TryParse(morningTxt.Text, out value) || !float.TryParse(noonTxt.Text, out value) ||
                        !float.TryParse(afternoonTxt.Text, out value) || !float.TryParse(eveningTxt.Text, out value))
                    {
                        MessageBox.Show("请输入正确的金额！");
                    }
                    else
                    {
                    // The attributes take the box text as typed and are then parsed back for the
                    // sum. Example: 10, 5.5, 0 and 2 give dailymoney 17.5. Each First() reruns the
                    // deferred query, which still finds the same element because createdate is not
                    // changed.
                    query.First().SetAttributeValue("morningmoney", morningTxt.Text);
                    query.First().SetAttributeValue("noonmoney", noonTxt.Text);
                    query.First().SetAttributeValue("afternoonmoney", afternoonTxt.Text);
                    query.First().SetAttributeValue("eveningmoney", eveningTxt.Text);

                    float morning, noon, afternoon, evening;
                    morning = float.Parse(query.First().Attribute("morningmoney").Value);
                    noon = float.Parse(query.First().Attribute("noonmoney").Value);
                    afternoon = float.Parse(query.First().Attribute("afternoonmoney").Value);
                    evening = float.Parse(query.First().Attribute("eveningmoney").Value);
                    float total = morning+noon+afternoon+evening;
                    
                    query.First().SetAttributeValue("dailymoney", total);
                    // Any timetitle attribute on the edited entry, the first of the day, is dropped;
                    // the parts' detail records keep theirs.
                    query.First().Attributes("timetitle").Remove();

                        // Close, delete and recreate, so the written document fully replaces the
                        // old file contents.
                        foodianStoreStream.Close();
                        foodianStoreStream.Dispose();
                        foodianStore.DeleteFile(myclassfileName);

                        using (IsolatedStorageFileStream foodianStoreStream1 = new IsolatedStorageFileStream(myclassfileName, System.IO.FileMode.OpenOrCreate, foodianStore))
                        {
                            XmlWriterSettings ws = new XmlWriterSettings();
                            ws.Indent = true;
                            ws.OmitXmlDeclaration = false;
                            XmlWriter write = XmlWriter.Create(foodianStoreStream1, ws);
                            xDoc.WriteTo(write);
                            write.Close();
                            write.Dispose();
                            MessageBox.Show("修改成功！");
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Section buttons first make sure a day entry exists, quietly with x = 0, then open
        /// DetailedPay for that part of the day. If a box does not parse, no entry is created and
        /// the navigation still happens.
        /// </summary>
        private void buttonMorning_Click(object sender, RoutedEventArgs e)
        {
            TextIsNull();
            string createdate = showtime;
            int x = 0;
            judgement(createdate,x);
            NavigationService.Navigate(new Uri("//DetailedPay.xaml?title=morning" + "&time=" + showtime, UriKind.Relative));
        }

        /// <summary>
        /// Same steps as buttonMorning_Click, with title=noon.
        /// </summary>
        private void buttonNoon_Click(object sender, RoutedEventArgs e)
        {
            TextIsNull();
            string createdate = showtime;
            int x = 0;
            judgement(createdate,x);
            NavigationService.Navigate(new Uri("//DetailedPay.xaml?title=noon" + "&time=" + showtime, UriKind.Relative));
        }

        /// <summary>
        /// Same steps as buttonMorning_Click, with title=afternoon.
        /// </summary>
        private void buttonAfternoon_Click(object sender, RoutedEventArgs e)
        {
            TextIsNull();
            string createdate = showtime;
            int x = 0;
            judgement(createdate, x);
            NavigationService.Navigate(new Uri("//DetailedPay.xaml?title=afternoon" + "&time=" + showtime, UriKind.Relative));
        }

        /// <summary>
        /// Same steps as buttonMorning_Click, with title=evening.
        /// </summary>
        private void buttonEvening_Click(object sender, RoutedEventArgs e)
        {
            TextIsNull();
            string createdate = showtime;
            int x = 0;
            judgement(createdate, x);
            NavigationService.Navigate(new Uri("//DetailedPay.xaml?title=evening" + "&time=" + showtime, UriKind.Relative));
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            helpGrid.Visibility = System.Windows.Visibility.Collapsed;
            ContentPanel.Visibility = System.Windows.Visibility.Visible;
            button1.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Works on whichever TextBox raised the event. The text must be an optional sign and
        /// digits, optionally followed by a dot and digits; anything else is replaced with "00.00".
        /// Appending "00" to the copy lets a trailing dot pass: "3." is tested as "3.00" and stays
        /// "3." in the box, while ".5" is tested as ".500" and, lacking a leading digit, is reset.
        /// </summary>
        private void eveningTxt_LostFocus(object sender, RoutedEventArgs e)
        {
            Regex ss = new Regex(@"^[-+]?\d+(\.\d+)?$");
            string aaaa = (sender as TextBox).Text;
            // Empty text is set to "00.00" here. The copy stays empty, fails the match below and
            // sets the same value again.
            if (aaaa == null || aaaa == "")
            {
                (sender as TextBox).Text = "00.00";
            }
            if (aaaa.Contains("."))
            {
                aaaa += "00";
            }
            if (!ss.IsMatch(aaaa))
            {
                (sender as TextBox).Text = "00.00";
            }
        }


        private void appbarmenuitem1_Click(object sender, EventArgs e)
        {
            // Returns to the main page without saving the boxes.
            NavigationService.Navigate(new Uri("//MainPage.xaml", UriKind.Relative));

        }

        private void appbarmenuitem2_Click(object sender, EventArgs e)
        {
            // Resets the boxes only; nothing is stored until save or edit runs.
            morningTxt.Text = "0";
            noonTxt.Text = "0";
            afternoonTxt.Text = "0";
            eveningTxt.Text = "0";

        }

        


    }
}
