/*
 * Shows the stored price entries for one day on a Windows Phone page; the day arrives as the
 * "time" query parameter in yyyyMMdd form. The constructor makes sure two XML files exist in
 * isolated storage, each with an empty "projects" root. On load, the page reads "project" elements
 * whose createdate equals that day, fills the summary fields from the first match and the
 * per-period fields by timetitle, then writes the document back. App bar handlers navigate
 * elsewhere, passing the day to the price editor, or delete that day's entries and blank the
 * fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Xml;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Linq;
using System.Linq;


namespace PDIM
{
    public partial class ShowPrice : PhoneApplicationPage
    {
        /// <summary>
        /// Isolated-storage path of the document this page reads, rewrites and deletes entries
        /// from.
        /// </summary>
        public static string myclassfileName = @"\DataSourceXml.xml";
        /// <summary>
        /// Isolated-storage path of a second document; this page only creates it.
        /// </summary>
        public static string standrdfileName = @"\StandrdData.xml";
        /// <summary>
        /// Static, so it is shared by every instance; set in the Loaded handler and reused by the
        /// edit and delete buttons.
        /// </summary>
        private static string showtime;
        public ShowPrice()
        {
            InitializeComponent();
            // Both calls run on every construction but write nothing when their file already
            // exists.
            BuildMyPhoneDataSchema();
            BuildMyPhoneDataSchema1();

        }
        /// <summary>
        /// Creates the file only when it is absent, writing a declaration and an empty "projects"
        /// root so that a later XDocument.Load finds a root element; returns true in every case.
        /// </summary>
        public static bool BuildMyPhoneDataSchema()
        {
            using (var iso = IsolatedStorageFile.GetUserStoreForApplication())
            {


                if (!iso.FileExists(myclassfileName))
                {
                    // OpenOrCreate here always creates, because the file was just found to be
                    // missing.
                    using (var file = new IsolatedStorageFileStream(myclassfileName, FileMode.OpenOrCreate, iso))
                    {
                        var nodes = new XElement("projects");

                        var doc = new XDocument(
                            new XDeclaration("1.0", "utf-8", "yes"), nodes
                        );

                        var sWriter = new StreamWriter(file);
                        doc.Save(sWriter);
                        // Closing the writer flushes the saved document into the stream before the
                        // using block disposes that stream.
                        sWriter.Close();
                        sWriter.Dispose();
                    }

                }
            }
            return true;
        }
        /// <summary>
        /// Does the same as BuildMyPhoneDataSchema for standrdfileName.
        /// </summary>
        public static bool BuildMyPhoneDataSchema1()
        {
            using (var iso = IsolatedStorageFile.GetUserStoreForApplication())
            {


                if (!iso.FileExists(standrdfileName))
                {
                    using (var file = new IsolatedStorageFileStream(standrdfileName, FileMode.OpenOrCreate, iso))
                    {
                        var nodes = new XElement("projects");

                        var doc = new XDocument(
                            new XDeclaration("1.0", "utf-8", "yes"), nodes
                        );

                        var sWriter = new StreamWriter(file);
                        doc.Save(sWriter);
                        sWriter.Close();
                        sWriter.Dispose();
                    }

                }

            }
            return true;
        }
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            TimeBlock.Text = "";
            // The page cannot load without a "time" parameter in its navigation URI.
            showtime = NavigationContext.QueryString["time"];
            // Turns yyyyMMdd into yyyy/MM/dd for display, so the value must have at least eight
            // characters.
            TimeBlock.Text = showtime.Substring(0, 4) + "/" + showtime.Substring(4, 2) + "/" + showtime.Substring(6, 2);
            DateTime? keepdate = DateTime.Now;
            string time = String.Format("{0:yyyyMMdd}", keepdate.Value);
            // int.Parse throws on a value that is not all digits, which stops the handler before
            // any file access.
            int newtime = int.Parse(showtime);
            int protime = int.Parse(time);

            // The store is disposed in the finally block, not by a using statement.
            IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication();
            try
            {
                using (IsolatedStorageFileStream file = new IsolatedStorageFileStream(myclassfileName, FileMode.OpenOrCreate, iso))
                {
                    // Load needs a root element, which the constructor guarantees for a new file.
                    XDocument xdoc = XDocument.Load(file);
                    PriceOne.Text = "";
                    // The query is lazy and runs again for Count, each First and the foreach; any
                    // project without a createdate attribute makes it throw.
                    var doc = xdoc.Descendants("project").Where(el => el.Attribute("createdate").Value.ToString()== showtime);


                   if (doc.Count() == 0)
                   {
                       // When the day has no entries, every field is blanked instead of keeping
                       // earlier values.
                       ToNull();
                   }
                   else
                   {
                        // The five summary amounts come from the first matching element only.
                        PriceOne.Text = doc.First().Attribute("morningmoney").Value.ToString();
                        PriceTwo.Text = doc.First().Attribute("noonmoney").Value.ToString();
                        PriceThree.Text = doc.First().Attribute("afternoonmoney").Value.ToString();
                        PriceFour.Text = doc.First().Attribute("eveningmoney").Value.ToString();
                        AllPrice.Text = doc.First().Attribute("dailymoney").Value.ToString();
                       // Each matching element with a known timetitle fills its period's six
                       // fields; a later match with the same timetitle overwrites an earlier one,
                       // and elements with no timetitle are skipped.
                       foreach (XElement item in doc)
                       {
                           if (item.Attribute("timetitle") != null && item.Attribute("timetitle").Value == "morning")
                           {
                               Price1.Text = item.Attribute("textOne").Value;
                               Price2.Text = item.Attribute("textTwo").Value;
                               Price3.Text = item.Attribute("textThree").Value;
                               Price4.Text = item.Attribute("textFour").Value;
                               Price5.Text = item.Attribute("textFive").Value;
                               Price6.Text = item.Attribute("textSix").Value;
                           }
                           if (item.Attribute("timetitle") != null && item.Attribute("timetitle").Value == "noon")
                           {
                               Price7.Text = item.Attribute("textOne").Value;
                               Price8.Text = item.Attribute("textTwo").Value;
                               Price9.Text = item.Attribute("textThree").Value;
                               Price10.Text = item.Attribute("textFour").Value;
                               Price11.Text = item.Attribute("textFive").Value;
                               Price12.Text = item.Attribute("textSix").Value;
                           }
                           if (item.Attribute("timetitle") != null && item.Attribute("timetitle").Value == "afternoon")
                           {
                               Price13.Text = item.Attribute("textOne").Value;
                               Price14.Text = item.Attribute("textTwo").Value;
                               Price15.Text = item.Attribute("textThree").Value;
                               Price16.Text = item.Attribute("textFour").Value;
                               Price17.Text = item.Attribute("textFive").Value;
                               Price18.Text = item.Attribute("textSix").Value;
                           }
                           if (item.Attribute("timetitle") != null && item.Attribute("timetitle").Value == "evening")
                           {
                               Price19.Text = item.Attribute("textOne").Value;
                               Price20.Text = item.Attribute("textTwo").Value;
                               Price21.Text = item.Attribute("textThree").Value;
                               Price22.Text = item.Attribute("textFour").Value;
                               Price23.Text = item.Attribute("textFive").Value;
                               Price24.Text = item.Attribute("textSix").Value;
                           }
                       }

                    // The file is deleted and recreated, not reopened, because OpenOrCreate does
                    // not truncate, so shorter output would leave old bytes at the end. The
                    // in-memory document is unchanged here, so this writes the same content back,
                    // indented.
                    file.Close();
                    file.Dispose();
                    iso.DeleteFile(myclassfileName);
                    using (IsolatedStorageFileStream file2 = new IsolatedStorageFileStream(myclassfileName, FileMode.OpenOrCreate, iso))
                    {
                        using (var writer = XmlWriter.Create(file2, new XmlWriterSettings()
                        {
                            Indent = true,
                            OmitXmlDeclaration = false
                        }))
                        {
                            // Disposing the writer at the end of the using block flushes the
                            // output to file2.
                            xdoc.WriteTo(writer);
                        }



                    }
                   }

                }
            }
            finally
            {
                // iso is assigned before the try, so this check never sees null here.
                if (iso != null)
                    iso.Dispose();
            }
        }
        /// <summary>
        /// Clears all 29 result fields: the five summary fields and the 24 per-period fields.
        /// </summary>
        private void ToNull()
        {

                        PriceOne.Text = "";
                        PriceTwo.Text = "";
                        PriceThree.Text = "";
                        PriceFour.Text = "";
                        AllPrice.Text = "";
                        Price1.Text = "";
                        Price2.Text = "";
                        Price3.Text = "";
                        Price4.Text = "";
                        Price5.Text = "";
                        Price6.Text = "";
                        Price7.Text = "";
                        Price8.Text = "";
                        Price9.Text = "";
                        Price10.Text = "";
                        Price11.Text = "";
                        Price12.Text = "";
                        Price13.Text = "";
                        Price14.Text = "";
                        Price15.Text = "";
                        Price16.Text = "";
                        Price17.Text = "";
                        Price18.Text = "";
                        Price19.Text = "";
                        Price20.Text = "";
                        Price21.Text = "";
                        Price22.Text = "";
                        Price23.Text = "";
                        Price24.Text = "";
        }

        /// <summary>
        /// Returns to the calendar page.
        /// </summary>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("//Calender.xaml", UriKind.Relative));
        }

        private void ApplicationBarIconButton_Click_1(object sender, EventArgs e)
        {
            // Passes the same day to the price page so that it opens on this date.
            NavigationService.Navigate(new Uri("//Price.xaml" + "?time=" + showtime, UriKind.Relative));
        }

        /// <summary>
        /// Deletes every project entry for the current day, rewrites the file, then confirms and
        /// blanks the fields.
        /// </summary>
        private void ApplicationBarIconButton_Click_2(object sender, EventArgs e)
        {
            using (var iso = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream file = new IsolatedStorageFileStream(myclassfileName, FileMode.OpenOrCreate, iso))
                {

                    XDocument xdoc = XDocument.Load(file);
                    // Matches on createdate in the same way as the Loaded handler, so an element
                    // without that attribute makes the query throw.
                    var doc = from el in xdoc.Descendants("project")
                              where el.Attribute("createdate").Value.ToString() == showtime
                              select el;

                    // Removes every matched element from the in-memory document; the file is not
                    // changed until it is rewritten below.
                    doc.Remove();
                    file.Close();
                    file.Dispose();
                    // The file is deleted before rewriting because OpenOrCreate does not truncate,
                    // and the shortened document would otherwise leave old bytes after its end.
                    iso.DeleteFile(myclassfileName);

                    using (IsolatedStorageFileStream file2 = new IsolatedStorageFileStream(myclassfileName, FileMode.OpenOrCreate, iso))
                    {

                        XmlWriterSettings settings = new XmlWriterSettings();

                        settings.Indent = true;

                        settings.OmitXmlDeclaration = false;

                        XmlWriter writer = XmlWriter.Create(file2, settings);

                        xdoc.WriteTo(writer);

                        // Closing the writer flushes the document into file2; nothing before this
                        // call writes to it.
                        writer.Close();
                        writer.Dispose();
                        // The message appears only after the rewrite has completed without an
                        // exception.
                        MessageBox.Show("删除成功!");
                        ToNull();
                    }
                }
            }
        }

        /// <summary>
        /// Goes to the main page.
        /// </summary>
        private void appbarmenuitem1_Click_1(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("//MainPage.xaml", UriKind.Relative));
        }
    }
}
