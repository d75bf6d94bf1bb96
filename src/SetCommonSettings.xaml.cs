/*
 * Keeps one set of four amounts (morning, noon, afternoon and evening) as a single project element
 * with id 1 under a projects root, in an XML file in isolated storage. The constructor makes sure
 * the file exists. The Loaded handler fills the four text boxes from that element, and the app bar
 * handlers add, change or remove it. Each handler opens the file, loads it into an XDocument and
 * edits the tree in memory. It then closes the read stream and writes the whole document back.
 * Every method finds the standard with the same query on id "1", and the save path refuses to add
 * a second one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Linq;
using System.Xml;
using System.Text.RegularExpressions;



namespace PDIM
{
    public partial class SetCommonSettings : PhoneApplicationPage
    {
        public SetCommonSettings()
        {
            InitializeComponent();
            // Runs before the Loaded handler reads the file, so a first visit finds a parsable
            // document with an empty root instead of an empty file.
            BuildMyPhoneDataSchema();
        }
        /// <summary>
        /// Path of the one data file used by every method here; being public static, it can be
        /// reached without a page instance.
        /// </summary>
        public static string myclassfileName = @"\StandrdData.xml";
        /// <summary>
        /// Creates the file with an XML declaration and an empty projects root only when it is
        /// absent, so existing data is never replaced; it returns true in every case.
        /// </summary>
        public static Boolean BuildMyPhoneDataSchema()
        {
            using (IsolatedStorageFile myFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                //判断文件是否存在
                if (myFile.FileExists(myclassfileName) == false)
                {
                    //Create the file.
                    using (IsolatedStorageFileStream myFileStream = new IsolatedStorageFileStream(myclassfileName, FileMode.OpenOrCreate, myFile))
                    {
                        XElement projects = new XElement("projects");
                        XDocument myXDo = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), projects);
                        // The StreamWriter is closed before the using block disposes the
                        // underlying stream, so the saved XML is flushed into the file first.
                        StreamWriter sw = new StreamWriter(myFileStream);
                        myXDo.Save(sw);
                        sw.Close();
                        sw.Dispose();
                    }
                }
            }
            return true;
        }


        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Any failure lands in the catch and leaves all four boxes empty, including no project
            // with id 1 (First throws on an empty result) or a project lacking one of the
            // attributes.
            try
            {
                using (IsolatedStorageFile iFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (IsolatedStorageFileStream iStream = new IsolatedStorageFileStream(myclassfileName, FileMode.OpenOrCreate, iFile))
                    {
                        XDocument myXDo = XDocument.Load(iStream);
                        // Each of the four queries selects project elements whose id is "1" and
                        // takes one money attribute from the first match; a stored
                        // morningmoney="10" shows 10 in the morning box.
                        IEnumerable<string> user1 =
                            from el in myXDo.Descendants("project")
                            where (el.Attribute("id").Value).ToString() == "1"
                            select el.Attribute("morningmoney").Value;
                        morningT.Text = user1.First().ToString();

                        IEnumerable<string> user2 =
                                            from el in myXDo.Descendants("project")
                                            where (el.Attribute("id").Value).ToString() == "1"
                                            select el.Attribute("noonmoney").Value;
                        noonT.Text = user2.First().ToString();

                        IEnumerable<string> user3 =
                                            from el in myXDo.Descendants("project")
                                            where (el.Attribute("id").Value).ToString() == "1"
                                            select el.Attribute("afternoonmoney").Value;
                        afternoonT.Text = user3.First().ToString();

                        IEnumerable<string> user4 =
                                            from el in myXDo.Descendants("project")
                                            where (el.Attribute("id").Value).ToString() == "1"
                                            select el.Attribute("eveningmoney").Value;
                        eveningT.Text = user4.First().ToString();
                        // The read stream is closed so the file is no longer open when it is
                        // deleted; deleting and recreating it makes the write below start from an
                        // empty file.
                        iStream.Close();
                        iStream.Dispose();

                        iFile.DeleteFile(myclassfileName);
                        using (IsolatedStorageFileStream isoStream =
        new IsolatedStorageFileStream(myclassfileName, FileMode.OpenOrCreate, iFile))
                        {
                            // Writes back the document just loaded, unchanged, indented and with
                            // its XML declaration.
                            XmlWriterSettings ws = new XmlWriterSettings();
                            ws.Indent = true;
                            ws.OmitXmlDeclaration = false;
                            XmlWriter writer = XmlWriter.Create(isoStream, ws);
                            myXDo.WriteTo(writer);
                            writer.Close();
                            writer.Dispose();
                        }
                    }
                }

            }
            catch
            {
                morningT.Text = "";
                noonT.Text = "";
                afternoonT.Text = "";
                eveningT.Text = "";
            }
        }


        /// <summary>
        /// Appends one project element built from the given values to the projects root and writes
        /// the whole document back. The caller's read stream is closed here before the file is
        /// reopened, so the caller must not read from it afterwards.
        /// </summary>
        private void AddMoney(int id, float morningmoney, float noonmoney, float afternoonmoney, float eveningmoney, float dailymoney, IsolatedStorageFileStream iStream, IsolatedStorageFile iFile, XDocument myXDo)
        {
            // The values pass through a DataSourceClass instance only to be read back into the
            // attributes below.
            DataSourceClass dataSource = new DataSourceClass();
            dataSource.id = id;
            dataSource.morningmoney = morningmoney;
            dataSource.noonmoney = noonmoney;
            dataSource.afternoonmoney = afternoonmoney;
            dataSource.eveningmoney = eveningmoney;
            dataSource.dailymoney = dailymoney;


            XElement newOne = new XElement("project",
                                                                            new XAttribute("id", dataSource.id),
                                                                            new XAttribute("morningmoney", dataSource.morningmoney),
                                                                            new XAttribute("noonmoney", dataSource.noonmoney),
                                                                            new XAttribute("afternoonmoney", dataSource.afternoonmoney),
                                                                            new XAttribute("eveningmoney", dataSource.eveningmoney),
                                                                            new XAttribute("dailymoney", dataSource.dailymoney)
                                                                                                                                        );
            // Needs the root to be named projects, as BuildMyPhoneDataSchema creates it; otherwise
            // Element returns null and Add throws.
            myXDo.Element("projects").Add(newOne);
            iStream.Close();
            iStream.Dispose();
            using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(myclassfileName, FileMode.OpenOrCreate, iFile))
            {
                XmlWriterSettings ws = new XmlWriterSettings();
                ws.Indent = true;
                ws.OmitXmlDeclaration = false;
                XmlWriter writer = XmlWriter.Create(isoStream, ws);
                myXDo.WriteTo(writer);
                writer.Close();
                writer.Dispose();
                MessageBox.Show("设置成功!");
            }

        }


        /// <summary>
        /// Removes every project with id 1, rewrites the file and clears the boxes. If none exists,
        /// Remove does nothing, the file is rewritten unchanged and the success message is still
        /// shown.
        /// </summary>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            using (IsolatedStorageFile iFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream iStream = new IsolatedStorageFileStream(myclassfileName, FileMode.OpenOrCreate, iFile))
                {
                    XDocument myXDo = XDocument.Load(iStream);
                    IEnumerable<XElement> user1 =from el in myXDo.Descendants("project")where (el.Attribute("id").Value).ToString() == "1"select el ;
                    user1.Remove();
                    iStream.Close();
                    iStream.Dispose();

                    iFile.DeleteFile(myclassfileName);
                    using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(myclassfileName, FileMode.OpenOrCreate, iFile))
                    {
                        XmlWriterSettings ws = new XmlWriterSettings();
                        ws.Indent = true;
                        ws.OmitXmlDeclaration = false;
                        XmlWriter writer = XmlWriter.Create(isoStream, ws);
                        myXDo.WriteTo(writer);
                        writer.Close();
                        writer.Dispose();
                        MessageBox.Show("删除标准成功!");
                        morningT.Text = "";
                        noonT.Text = "";
                        afternoonT.Text = "";
                        eveningT.Text = "";
                    }
                }

            }


        }

        /// <summary>
        /// Checks the text of whichever TextBox raised the event against an optional sign, digits
        /// and an optional dot followed by digits; anything else is replaced by 00.00. An empty
        /// text fails the pattern too and also ends as 00.00.
        /// </summary>
        private void eveningT_LostFocus(object sender, RoutedEventArgs e)
        {
            Regex r = new Regex(@"^[-+]?\d+(\.\d+)?$");
            string stringTest = (sender as TextBox).Text;
            if ((stringTest == null) || (stringTest == ""))
            {
                (sender as TextBox).Text = "00.00";
            }

            if (stringTest.Contains("."))
            {
                // The appended 00 changes only the test copy: "3." is tested as "3.00" and passes,
                // so the box keeps "3.", while "1.2.3" is tested as "1.2.300", fails and becomes
                // 00.00.
                stringTest += "00";
            }
            if (!r.IsMatch(stringTest))
            {
                (sender as TextBox).Text = "00.00";
            }
        }

        private void ApplicationBarIconButton_Click_1(object sender, EventArgs e)
        {
            // Returns to the main page.
            NavigationService.Navigate(new Uri("//MainPage.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Saves the four amounts as a new standard, but only when no project with id 1 exists yet.
        /// </summary>
        private void ApplicationBarIconButton_Click_2(object sender, EventArgs e)
        {
            using (IsolatedStorageFile iFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream iStream = new IsolatedStorageFileStream(myclassfileName, FileMode.OpenOrCreate, iFile))
                {
                    // Runs before parsing so blank boxes count as zero; an entirely blank form
                    // saves 0 for each period and 0 for dailymoney.
                    ToNull();
                    XDocument myXDo = XDocument.Load(iStream);
                    IEnumerable<string> user1 = from el in myXDo.Descendants("project") where (el.Attribute("id").Value).ToString() == "1" select el.Attribute("id").Value;
                    // First throws when no id 1 project exists, so reaching the message means a
                    // standard is already stored; the catch block is the path that actually saves.
                    try
                    {
                        user1.First().ToString();
                        MessageBox.Show("请勿重复录标准");
                    }
                    catch
                    {
                        int id = 1;
                        // A text that float.Parse cannot read would throw here, inside the catch
                        // block, so it shows a message and nothing is saved.
                        float value;
                        // The || chain stops at the first box float.TryParse rejects; value is
                        // only a scratch result and is not used.
                        if (!float.TryParse(morningT.Text, out value) || !float.TryParse(noonT.Text, out value) ||
                            !float.TryParse(afternoonT.Text, out value) || !float.TryParse(eveningT.Text, out value))
                        {
                            MessageBox.Show("请输入正确的金额！");
                            return;
                        }
                        float a = float.Parse(morningT.Text);
                        float b = float.Parse(noonT.Text);
                        float c = float.Parse(afternoonT.Text);
                        float d = float.Parse(eveningT.Text);
                        // dailymoney is the sum of the four amounts, for example 8 + 12 + 5 + 15 =
                        // 40.
                        float z = a + b + c + d;
                        // Hands over the open read stream, which AddMoney closes before it writes.
                        AddMoney(id, a, b, c, d, z, iStream, iFile, myXDo);
                    }

                }
            }
        }

        /// <summary>
        /// Replaces each empty box with "0" so later parsing and the stored attributes never get an
        /// empty string; boxes with text are left as they are.
        /// </summary>
        private void ToNull()
        {
            if (morningT.Text == "")
            {
                morningT.Text = "0";
            }
            if (noonT.Text == "")
            {
                noonT.Text = "0";
            }
            if (afternoonT.Text == "")
            {
                afternoonT.Text = "0";
            }
            if (eveningT.Text == "")
            {
                eveningT.Text = "0";
            }
        }

        /// <summary>
        /// Overwrites the four money attributes of the existing id 1 project with the box texts as
        /// typed, without parsing them. Only those four are set, so dailymoney keeps the value
        /// written when the standard was added. If no standard exists, it shows a message and
        /// writes nothing.
        /// </summary>
        private void ApplicationBarIconButton_Click_3(object sender, EventArgs e)
        {
            ToNull();
            using (IsolatedStorageFile iFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream iStream = new IsolatedStorageFileStream(myclassfileName, FileMode.OpenOrCreate, iFile))
                {
                    XDocument myXDo = XDocument.Load(iStream);
                    IEnumerable<XElement> user1 = from el in myXDo.Descendants("project") where (el.Attribute("id").Value).ToString() == "1" select el;
                    if (user1.Count() == 0)
                    {
                        MessageBox.Show("请先设置标准!");
                    }
                    else
                    {
                        // Each First call runs the query again and finds the same element, because
                        // changing money attributes does not affect the id filter.
                        user1.First().SetAttributeValue("morningmoney", morningT.Text);
                        user1.First().SetAttributeValue("noonmoney", noonT.Text);
                        user1.First().SetAttributeValue("afternoonmoney", afternoonT.Text);
                        user1.First().SetAttributeValue("eveningmoney", eveningT.Text);
                        // The read stream is closed so the file can be deleted; recreating it lets
                        // the rewrite start from an empty file.
                        iStream.Close();
                        iStream.Dispose();

                        iFile.DeleteFile(myclassfileName);
                        using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(myclassfileName, FileMode.OpenOrCreate, iFile))
                        {
                            XmlWriterSettings ws = new XmlWriterSettings();
                            ws.Indent = true;
                            ws.OmitXmlDeclaration = false;
                            XmlWriter writer = XmlWriter.Create(isoStream, ws);
                            myXDo.WriteTo(writer);
                            writer.Close();
                            writer.Dispose();
                            MessageBox.Show("修改成功！");
                        }
                    }
                }
            }
        }

    }
}
