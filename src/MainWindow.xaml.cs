/*
 * Desktop window that links products in a local SQL Server database to products on a remote menu
 * web API. On load it reads five local product tables into memory, logs in with stored credentials
 * to get a bearer token, and then fills the remote product list and the saved mapping grid. That
 * order matters because building the grid removes already-mapped remote products from that list.
 * Users pick a local product, its choices and an option through cascading combo boxes, then add or
 * remove mappings and post the list back. Other handlers run local queries and upload prices,
 * descriptions or new products in batches of 500 rows, logging each server reply to a text box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QrMenuEntegrasyon.Properties;

namespace QrMenuEntegrasyon
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Snapshot of the distinct product groups, with a single ProductGroup column. It is loaded
        /// once in SefimComboDoldur and used only to fill the category combo.
        /// </summary>
        private        DataTable       dtSefimKategori;
        /// <summary>
        /// The full Product table. Rows are looked up by Id for their name and Price, and filtered
        /// by ProductGroup when a category is picked. EslestirmeGridDoldur resolves local names
        /// from this table, so it must be loaded before that method runs.
        /// </summary>
        private        DataTable       dtSefimUrun;
        /// <summary>
        /// Choice1 rows, each tied to a product through ProductId and carrying Id, Name and Price.
        /// </summary>
        private        DataTable       dtSefimChoice1;
        /// <summary>
        /// Choice2 rows, tied to a Choice1 row through Choice1Id rather than to a product.
        /// </summary>
        private        DataTable       dtSefimChoice2;
        /// <summary>
        /// Option rows, tied to a product through ProductId in the same way as Choice1.
        /// </summary>
        private        DataTable       dtSefimOptions;
        /// <summary>
        /// Bearer token from the last successful login; null means not logged in. LoginTask clears
        /// it before each attempt, and the remote loaders return early while it is null.
        /// </summary>
        private static string          token;
        /// <summary>
        /// Credentials come from appSettings on load or from the settings tab. LoginTask sends them
        /// as a JSON body.
        /// </summary>
        private static string          username;
        private static string          password;
        /// <summary>
        /// Base address for every request. The handlers post relative paths such as /api/login
        /// against it.
        /// </summary>
        private const  string          apiLink = @"https://api.menuservice.example";
        /// <summary>
        /// A single client shared by every handler. Its Authorization header is reassigned from
        /// token before each authenticated post, so a new login takes effect on the next call.
        /// </summary>
        private static HttpClient      client = new HttpClient();
        /// <summary>
        /// Query text taken from the resources on startup and run by both the price and the
        /// description upload. It stays null until OnLoad reaches that step.
        /// </summary>
        private static string          sefimQuery;
        /// <summary>
        /// Price parts of the current local selection: fiyat for the product, fiyat1 for Choice1,
        /// fiyat2 for Choice2 and fiyat3 for the option. Each selection handler resets its own
        /// part, and the price label shows the sum of all four.
        /// </summary>
        private static double          fiyat = 0, fiyat1 = 0, fiyat2 = 0, fiyat3 = 0;

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Startup sequence. The tables must exist before SefimComboDoldur loads into them, and a
        /// token is needed before the remote lists can be fetched. An exception not caught inside
        /// the called methods ends the sequence and is written to the log.
        /// </summary>
        private async void OnLoad(object sender,RoutedEventArgs e)
        {
            try
            {
                // Columns are added in code, so calling this a second time on the same window
                // would add a second set.
                DataGridKolonOlustur();

                dtSefimKategori = new DataTable();
                dtSefimUrun     = new DataTable();
                dtSefimChoice1  = new DataTable();
                dtSefimChoice2  = new DataTable();
                dtSefimOptions  = new DataTable();

                // Fills the local tables and the category combo. When the connection file is
                // missing it only logs a message, so the tables stay empty and later name lookups
                // keep their defaults.
                await SefimComboDoldur();
                sefimQuery = Properties.Resources.SefimQuery;

                // OR-ing adds TLS 1.0, 1.1 and 1.2 to the protocols already enabled instead of
                // replacing them.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                // HttpClient refuses a BaseAddress change after it has sent a request, so this
                // must come before the first call below.
                client.BaseAddress = new Uri(apiLink);

                // ConfigurationManager returns null for a missing key; an empty value still passes
                // the check below.
                username = ConfigurationManager.AppSettings["username"];
                password = ConfigurationManager.AppSettings["password"];
                // Without stored credentials the user is sent to the settings tab and no login is
                // tried, so token stays null. UserButton_Click later runs the same three steps.
                if(username == null || password == null)
                {
                    MessageBox.Show("Ayarlar sekmesinden panel bilgilerinizi giriniz!");
                    return;
                }
                UserNameTextBox.Text = username;
                PasswordTextBox.Password = password;

                // QrUrunComboDoldur needs the token, and EslestirmeGridDoldur removes mapped items
                // from the combo that QrUrunComboDoldur has just filled, so these three calls must
                // keep this order.
                await LoginTask();
                await QrUrunComboDoldur();
                await EslestirmeGridDoldur();

            }
            catch (Exception ex)
            {
                RichTextBox1.AppendText("Ayarlar alınamadı! " + ex.Message + "\n");
            }
        }

        /// <summary>
        /// Builds the mapping grid's nine columns. Each binding path names a property of the
        /// DataItem rows added by EslestirmeGridDoldur and EkleButon_Click. Only the two name
        /// columns stretch; the flag and ID columns are fixed at 20 units wide.
        /// </summary>
        private void DataGridKolonOlustur()
        {
            try
            {
                var column1 = new DataGridTextColumn();
                column1.Header  = "Şefim Ürün";
                column1.Binding = new System.Windows.Data.Binding("SefimUrun");
                column1.Width   = new DataGridLength(1,DataGridLengthUnitType.Star);
                DataGrid1.Columns.Add(column1);

                var column2 = new DataGridTextColumn();
                column2.Header = "Qr Ürün";
                column2.Width  = new DataGridLength(1,DataGridLengthUnitType.Star);
                column2.Binding = new System.Windows.Data.Binding("QrUrun");
                DataGrid1.Columns.Add(column2);

                // The check box columns bind to the boolean flags AciklamaChoice and
                // AciklamaOption of each DataItem.
                var column3 = new DataGridCheckBoxColumn();
                column3.Header  = "AciklamaChoice";
                column3.Binding = new System.Windows.Data.Binding("AciklamaChoice");
                column3.Width   = 20;
                DataGrid1.Columns.Add(column3);

                var column4 = new DataGridCheckBoxColumn();
                column4.Header  = "AciklamaOption";
                column4.Binding = new System.Windows.Data.Binding("AciklamaOption");
                column4.Width   = 20;
                DataGrid1.Columns.Add(column4);

                // The ID columns are narrow but hold the values KaydetButon_Click sends back, so
                // their bindings must match the DataItem property names.
                var column5 = new DataGridTextColumn();
                column5.Header  = "UrunID";
                column5.Binding = new System.Windows.Data.Binding("UrunID");
                column5.Width   = 20;
                DataGrid1.Columns.Add(column5);

                var column6 = new DataGridTextColumn();
                column6.Header  = "SefimID";
                column6.Binding = new System.Windows.Data.Binding("SefimID");
                column6.Width   = 20;
                DataGrid1.Columns.Add(column6);

                var column7 = new DataGridTextColumn();
                column7.Header  = "Choice1ID";
                column7.Binding = new System.Windows.Data.Binding("Choice1ID");
                column7.Width   = 20;
                DataGrid1.Columns.Add(column7);

                var column8 = new DataGridTextColumn();
                column8.Header  = "Choice2ID";
                column8.Binding = new System.Windows.Data.Binding("Choice2ID");
                column8.Width   = 20;
                DataGrid1.Columns.Add(column8);

                var column9 = new DataGridTextColumn();
                column9.Header  = "OptionID";
                column9.Binding = new System.Windows.Data.Binding("OptionID");
                column9.Width   = 20;
                DataGrid1.Columns.Add(column9);
            }
            catch (Exception ex)
            {
                RichTextBox1.AppendText("DataGridKolonOlustur : " + ex.Message + "\n");
            }
        }

        /// <summary>
        /// Loads five local tables over one connection and prepares the local combos. The
        /// connection string is the whole text of connectionstring.txt in the executable's folder.
        /// </summary>
        private async Task SefimComboDoldur()
        {
            try
            {
                string ConnectionStringFile =  AppDomain.CurrentDomain.BaseDirectory + "connectionstring.txt";
                if(File.Exists(ConnectionStringFile))
                {
                    RichTextBox1.AppendText("Şefim ürünleri alınıyor...");

                    string connectionString = File.ReadAllText(ConnectionStringFile);
                    using SqlConnection conn = new SqlConnection(connectionString);
                    await conn.OpenAsync();

                    // Each reader is loaded fully and closed before the next command runs. A
                    // connection allows only one open reader at a time unless its connection
                    // string enables multiple active result sets.
                    SqlCommand cmd = new SqlCommand("SELECT DISTINCT ProductGroup FROM Product ORDER BY ProductGroup", conn);
                    var result = await cmd.ExecuteReaderAsync();
                    dtSefimKategori.Load(result); result.Close(); cmd.Cancel();

                    // Sorting by ProductName lists the product combo alphabetically. Every column
                    // is kept, including Id, ProductGroup and Price, which are used later.
                    cmd = new SqlCommand("SELECT * FROM Product ORDER BY ProductName", conn);
                    result = await cmd.ExecuteReaderAsync();
                    dtSefimUrun.Load(result); result.Close(); cmd.Cancel();

                    cmd = new SqlCommand("SELECT * FROM Choice1",conn);
                    result = await cmd.ExecuteReaderAsync();
                    dtSefimChoice1.Load(result); result.Close(); cmd.Cancel();

                    cmd = new SqlCommand("SELECT * FROM Choice2", conn);
                    result = await cmd.ExecuteReaderAsync();
                    dtSefimChoice2.Load(result); result.Close(); cmd.Cancel();

                    cmd = new SqlCommand("SELECT * FROM Options", conn);
                    result = await cmd.ExecuteReaderAsync();
                    dtSefimOptions.Load(result); result.Close(); cmd.Cancel();

                    // Category items are plain strings, so this combo's SelectedValue is the group
                    // name itself, which the category handler compares with ProductGroup.
                    SefimKategoriCombo.Items.Clear();
                    foreach (DataRow dr in dtSefimKategori.Rows)
                    {
                        SefimKategoriCombo.Items.Add(dr["ProductGroup"].ToString());
                    }

                    // The other local combos hold ComboData items: each shows Value, and
                    // SelectedValue returns Id.
                    SefimUrunCombo.DisplayMemberPath = "Value";
                    SefimUrunCombo.SelectedValuePath = "Id";

                    SefimChoice1Combo.DisplayMemberPath = "Value";
                    SefimChoice1Combo.SelectedValuePath = "Id";

                    SefimChoice2Combo.DisplayMemberPath = "Value";
                    SefimChoice2Combo.SelectedValuePath = "Id";

                    SefimOptionCombo.DisplayMemberPath = "Value";
                    SefimOptionCombo.SelectedValuePath = "Id";

                    // Selecting the first category fires SefimKategoriCombo_SelectionChanged,
                    // which fills the product combo from dtSefimUrun. That table is loaded above,
                    // so this line must stay after the queries.
                    SefimKategoriCombo.SelectedIndex   = 0;

                    conn.Close();

                    RichTextBox1.AppendText("OK\n");
                }
                else
                {
                    RichTextBox1.AppendText("SQL ayarları bulunamadı : Programı Şefim klasörünün içerisinde çalıştırın!\n");
                }
            }
            catch (Exception ex)
            {
                RichTextBox1.AppendText(ex.Message + "\n");
            }
        }

        /// <summary>
        /// Logs in and sets token. Success needs status "1" and license.s "1"; otherwise the server
        /// message or the license message is logged and token stays null. A reply that is not JSON,
        /// or that lacks one of these keys, throws, and the catch logs the exception text.
        /// </summary>
        private async Task LoginTask()
        {
            try
            {
                RichTextBox1.AppendText("QrMenu bağlanılıyor...");
                // Clearing first means a failed attempt never leaves an older token in place.
                token = null;
                Dictionary<string,string> data = new Dictionary<string,string> {{"username",username},{"password",password}};
                // The body is a JSON object with username and password. The HTTP status code is
                // not checked, only the fields of the reply.
                HttpResponseMessage result =  await client.PostAsync("/api/login",new StringContent(JsonConvert.SerializeObject(data),Encoding.UTF8,"application/json")) ;
                JObject jsBody = JObject.Parse(await result.Content.ReadAsStringAsync());

                if (jsBody["status"].ToString().Equals("1"))
                {
                    if (jsBody["license"]["s"].ToString().Equals("1"))
                    {
                        token = jsBody["token"].ToString();
                        RichTextBox1.AppendText("Hosgeldiniz : " + jsBody["firmaadi"].ToString() + "\n");
                    }
                    else
                    {
                        RichTextBox1.AppendText(jsBody["license"]["message"].ToString() + "\n");
                    }
                }
                else
                {
                    RichTextBox1.AppendText(jsBody["message"].ToString() + "\n");
                }
            }
            catch (Exception ex)
            {
                RichTextBox1.AppendText(ex.Message + "\n");
            }
        }

        /// <summary>
        /// Fetches the remote categories and flattens the products of every category into one combo
        /// list of ComboData, with Id taken from ID and Value from UrunAdi. Does nothing without a
        /// token.
        /// </summary>
        private async Task QrUrunComboDoldur()
        {
            try
            {
                if (token == null) return;

                RichTextBox1.AppendText("QrMenu ürünleri alınıyor...");
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer",token);

                // Sends an empty body with a JSON content type; the bearer header identifies the
                // account.
                HttpResponseMessage result  = await client.PostAsync("/api/panel/kategoriveurun",new StringContent("",Encoding.UTF8,"application/json"));
                string              content = await result.Content.ReadAsStringAsync();

                // A non-success status, or a status field other than "1", logs the raw reply and
                // leaves the combo unchanged.
                if (result.IsSuccessStatusCode)
                {
                    JObject jsBody = JObject.Parse(content);
                    if (jsBody["status"].ToString().Equals("1"))
                    {
                        QrUrunCombo.DisplayMemberPath = "Value";
                        QrUrunCombo.SelectedValuePath = "Id";
                        // The combo is cleared only after a good reply, which undoes earlier
                        // removals made by mapping steps: every remote product is listed again.
                        QrUrunCombo.Items.Clear();
                        foreach (JObject category in jsBody["data"])
                        {
                            foreach (JObject product in category["Urunler"])
                            {
                                QrUrunCombo.Items.Add(new ComboData() {Id = product["ID"].ToString(),Value=product["UrunAdi"].ToString() });
                            }
                        }
                        RichTextBox1.AppendText("OK\n");
                    }
                    else
                    {
                        RichTextBox1.AppendText(content + "\n");
                    }
                }
                else
                {
                    RichTextBox1.AppendText(content + "\n");
                }
            }
            catch (Exception ex)
            {
                RichTextBox1.AppendText(ex.Message + "\n");
            }
        }

        /// <summary>
        /// Loads the saved mappings and rebuilds DataGrid1. For each mapping it resolves the local
        /// name from the local tables and the remote name from QrUrunCombo, so both must be filled
        /// first. A name that is not found stays "silinmis".
        /// </summary>
        private async Task EslestirmeGridDoldur()
        {
            try
            {
                if (token == null) return;

                RichTextBox1.AppendText("Eşleştirme listesi alınıyor...");
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

                HttpResponseMessage result  = await client.PostAsync("/api/entegrasyon/urun/eslestirmeler", new StringContent("",Encoding.UTF8, "application/json"));
                string              content = await result.Content.ReadAsStringAsync();

                if (result.IsSuccessStatusCode)
                {
                    JObject jsBody = JObject.Parse(content);
                    // This endpoint reports success in "s", not in "status" as the login and
                    // product list endpoints do.
                    if (jsBody["s"].ToString().Equals("1"))
                    {
                        DataGrid1.Items.Clear();
                        foreach (JObject Urun in jsBody["data"])
                        {
                            string SefimUrunAdi = "silinmis";
                            string QrUrunAdi    = "silinmis";

                            // Linear search by Id with both sides compared as strings; the first
                            // match wins.
                            foreach (DataRow dr1 in dtSefimUrun.Rows)
                            {
                                if (dr1["Id"].ToString() == Urun["SefimID"].ToString())
                                {
                                    SefimUrunAdi = dr1["ProductName"].ToString();
                                    break;
                                }
                            }

                            // An ID of "0" means no choice or option. Otherwise the matching Name
                            // is appended after a dot. Example: SefimID resolving to "Toast",
                            // Choice1ID to "Cheese", Choice2ID "0" and OptionID to "Large" gives
                            // "Toast.Cheese.Large".
                            if (Urun["Choice1ID"].ToString() != "0")
                            {
                                foreach (DataRow dr2 in dtSefimChoice1.Rows)
                                {
                                    if (dr2["Id"].ToString() == Urun["Choice1ID"].ToString())
                                    {
                                        SefimUrunAdi += "." + dr2["Name"].ToString();
                                        break;
                                    }
                                }
                            }

                            if (Urun["Choice2ID"].ToString() != "0")
                            {
                                foreach (DataRow dr3 in dtSefimChoice2.Rows)
                                {
                                    if (dr3["Id"].ToString() == Urun["Choice2ID"].ToString())
                                    {
                                        SefimUrunAdi += "." + dr3["Name"].ToString();
                                        break;
                                    }
                                }
                            }

                            if (Urun["OptionID"].ToString() != "0")
                            {
                                foreach (DataRow dr4 in dtSefimOptions.Rows)
                                {
                                    if (dr4["Id"].ToString() == Urun["OptionID"].ToString())
                                    {
                                        SefimUrunAdi += "." + dr4["Name"].ToString();
                                        break;
                                    }
                                }
                            }

                            // A remote product that is already mapped is removed from the combo so
                            // it cannot be mapped twice. EkleButon_Click and SilButon_Click keep
                            // the same rule.
                            foreach (ComboData item in QrUrunCombo.Items)
                            {
                                if (item.Id == Urun["UrunID"].ToString())
                                {
                                    // The break right after Remove is needed, because continuing
                                    // the foreach over the changed Items collection would throw.
                                    QrUrunCombo.Items.Remove(item);
                                    QrUrunAdi = item.Value;
                                    break;
                                }
                            }

                            // The flags are true only when the reply holds exactly "1".
                            DataGrid1.Items.Add(new DataItem()
                            {
                                SefimUrun        = SefimUrunAdi,
                                QrUrun           = QrUrunAdi,
                                SefimID          = Urun["SefimID"].ToString(),
                                Choice1ID        = Urun["Choice1ID"].ToString(),
                                Choice2ID        = Urun["Choice2ID"].ToString(),
                                OptionID         = Urun["OptionID"].ToString(),
                                UrunID           = Urun["UrunID"].ToString(),
                                AciklamaChoice = Urun["AciklamaChoice"].ToString().Equals("1"),
                                AciklamaOption = Urun["AciklamaOption"].ToString().Equals("1")
                            });
                        }
                        // Selecting the first entries fires the selection handlers, which fill the
                        // choice and option combos and show the price.
                        SefimUrunCombo.SelectedIndex = 0;
                        QrUrunCombo.SelectedIndex    = 0;
                        RichTextBox1.AppendText("OK\n");
                    }
                    else
                    {
                        RichTextBox1.AppendText(content + "\n");
                    }
                }
                else
                {
                    RichTextBox1.AppendText(content + "\n");
                }
            }
            catch (Exception ex)
            {
                RichTextBox1.AppendText(ex.Message + "\n");
            }
        }

        /// <summary>
        /// Uploads prices. It runs sefimQuery on the local database, splits the result into tables
        /// of at most 500 rows and posts each one as a "Table" array to the price endpoint, logging
        /// every reply. Without a token it tries one login, and if that fails it stops before
        /// posting.
        /// </summary>
        private async void FiyatButon_Click(object sender,RoutedEventArgs e)
        {
            try
            {
                string ConnectionStringFile = AppDomain.CurrentDomain.BaseDirectory + "connectionstring.txt";
                if (File.Exists(ConnectionStringFile))
                {
                    RichTextBox1.AppendText("Şefim ürünleri hazırlanıyor...");

                    string connectionString = File.ReadAllText(ConnectionStringFile);
                    using SqlConnection conn = new SqlConnection(connectionString);
                    await conn.OpenAsync();
                    SqlCommand cmd           = new SqlCommand(sefimQuery, conn);
                    SqlDataReader reader     = await cmd.ExecuteReaderAsync();
                    DataTable dataTable      = new DataTable();
                    dataTable.Load(reader);
                    reader.Close();
                    cmd.Cancel();
                    conn.Close();

                    // Example: 1,234 rows become three posts of 500, 500 and 234 rows. An empty
                    // result posts nothing.
                    foreach (DataTable dt in SplitTable(dataTable,500))
                    {
                        // Json.NET writes a DataTable as an array of row objects keyed by column
                        // name, so the anonymous wrapper gives the body a single "Table" property.
                        var obj         = new { Table = dt };
                        var JSONString  = JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.Indented);

                        RichTextBox1.AppendText("OK\nSunucuya gönderiliyor...");
                        if (token == null)
                        {
                            await LoginTask();
                            // Returning here ends the whole upload; batches already posted stay
                            // sent.
                            if (token == null) return;
                        }
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                        var result  = await client.PostAsync("/api/entegrasyon/fiyat", new StringContent(JSONString, Encoding.UTF8, "application/json"));
                        var content = await result.Content.ReadAsStringAsync();

                        RichTextBox1.AppendText(content + "\n");
                    }
                }
                else
                {
                    RichTextBox1.AppendText("SQL ayarları bulunamadı : Programı Şefim klasörünün içerisinde çalıştırın!\n");
                }
            }
            catch (Exception ex)
            {
                RichTextBox1.AppendText(ex.Message + "\n");
            }
        }

        /// <summary>
        /// Same flow as FiyatButon_Click, with the same query and batching, but posting to the
        /// description endpoint.
        /// </summary>
        private async void AciklamaButon_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string ConnectionStringFile = AppDomain.CurrentDomain.BaseDirectory + "connectionstring.txt";
                if (File.Exists(ConnectionStringFile))
                {
                    RichTextBox1.AppendText("Şefim ürünleri hazırlanıyor...");

                    string connectionString = File.ReadAllText(ConnectionStringFile);
                    using SqlConnection conn = new SqlConnection(connectionString);
                    await conn.OpenAsync();

                    SqlCommand    cmd       = new SqlCommand(sefimQuery, conn);
                    SqlDataReader reader    = await cmd.ExecuteReaderAsync();
                    DataTable     dataTable = new DataTable();
                    dataTable.Load(reader);
                    reader.Close();
                    cmd.Cancel();
                    conn.Close();

                    foreach (DataTable dt in SplitTable(dataTable, 500))
                    {
                        var obj         = new { Table = dt };
                        var JSONString  = JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.Indented);

                        RichTextBox1.AppendText("OK\nSunucuya gönderiliyor...");

                        if (token == null)
                        {
                            await LoginTask();
                            if (token == null) return;
                        }
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                        var result  = await client.PostAsync("/api/entegrasyon/aciklama", new StringContent(JSONString, Encoding.UTF8, "application/json"));
                        var content = await result.Content.ReadAsStringAsync();

                        RichTextBox1.AppendText(content + "\n");
                    }
                }
                else
                {
                    RichTextBox1.AppendText("SQL ayarları bulunamadı : Programı Şefim klasörünün içerisinde çalıştırın!\n");
                }
            }
            catch (Exception ex)
            {
                RichTextBox1.AppendText(ex.Message + "\n");
            }
        }

        /// <summary>
        /// Adds one mapping from the current combos. Both a local product and a remote product must
        /// be selected; otherwise nothing happens.
        /// </summary>
        private void EkleButon_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SefimUrunCombo.SelectedItem != null && QrUrunCombo.SelectedItem != null)
                {
                    // The display name joins the combo texts with dots, matching the names
                    // EslestirmeGridDoldur builds. An empty text means that part is not chosen and
                    // is skipped.
                    string SefimUrunAdi = SefimUrunCombo.Text;
                    if(SefimChoice1Combo.Text.Length > 0)
                    {
                        SefimUrunAdi += "." + SefimChoice1Combo.Text;
                    }
                    if (SefimChoice2Combo.Text.Length > 0)
                    {
                        SefimUrunAdi += "." + SefimChoice2Combo.Text;
                    }
                    if (SefimOptionCombo.Text.Length > 0)
                    {
                        SefimUrunAdi += "." + SefimOptionCombo.Text;
                    }

                    // A missing selection becomes "0", the same "none" value the saved mappings
                    // use. The string casts hold because ComboData Ids are assigned from ToString
                    // results.
                    DataGrid1.Items.Add(new DataItem() {
                        SefimUrun      = SefimUrunAdi,
                        QrUrun         = QrUrunCombo.Text,
                        SefimID        = SefimUrunCombo.SelectedValue.ToString(),
                        Choice1ID      = SefimChoice1Combo.SelectedValue == null ? "0" : (string)SefimChoice1Combo.SelectedValue,
                        Choice2ID      = SefimChoice2Combo.SelectedValue == null ? "0" : (string)SefimChoice2Combo.SelectedValue,
                        OptionID       = SefimOptionCombo.SelectedValue == null ? "0" : (string)SefimOptionCombo.SelectedValue,
                        UrunID         = QrUrunCombo.SelectedValue.ToString(),
                        AciklamaChoice = ChoiceCheckBox1.IsChecked.Value,
                        AciklamaOption = OptionCheckBox1.IsChecked.Value
                    });
                    // The row just added is the last item, so this scrolls it into view.
                    DataGrid1.ScrollIntoView(DataGrid1.Items[DataGrid1.Items.Count-1]);
                    // Clearing the local selections fires their handlers, and each handler that
                    // runs resets its own price part to zero.
                    SefimUrunCombo.SelectedIndex   = -1;
                    SefimChoice1Combo.SelectedIndex = -1;
                    SefimChoice2Combo.SelectedIndex = -1;
                    SefimOptionCombo.SelectedIndex = -1;
                    // The remote selection is still the item just mapped, so it must be removed
                    // before index 0 is selected.
                    QrUrunCombo.Items.Remove(QrUrunCombo.SelectedItem);
                    QrUrunCombo.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Removes the selected mapping and returns its remote product to QrUrunCombo so it can be
        /// mapped again. The returned product is appended at the end of the list, not put back in
        /// its old position.
        /// </summary>
        private void SilButon_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                object item = DataGrid1.SelectedItem;
                if(item != null)
                {
                    DataGrid1.Items.Remove(item);
                    DataItem di = (DataItem)item;
                    QrUrunCombo.Items.Add(new ComboData() {Id=di.UrunID,Value=di.QrUrun});
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Empties the grid locally and reloads every remote product into the combo. Nothing
        /// reaches the server until KaydetButon_Click.
        /// </summary>
        private async void TemizleButon_Click(object sender, RoutedEventArgs e)
        {
            DataGrid1.Items.Clear();
            await QrUrunComboDoldur();
        }

        /// <summary>
        /// Posts the whole grid in one request as a "ListView" array of DataItem objects, with no
        /// batching, and appends the reply to EslestirmeTextBox. If there is no token it logs in
        /// first; if that fails it returns, leaving the status text in place.
        /// </summary>
        private async void KaydetButon_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                EslestirmeTextBox.Text = "Eşleştirme listesi sunucuya gönderiliyor...";
                var obj        = new { ListView = DataGrid1.Items };
                var JSONString = JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.Indented);

                if (token == null)
                {
                    await LoginTask();
                    if (token == null) return;
                }
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
             
                var result  = await client.PostAsync("/api/entegrasyon/urun/eslestir",new StringContent(JSONString,Encoding.UTF8,"application/json"));
                var content = await result.Content.ReadAsStringAsync();

                EslestirmeTextBox.Text += content + "\n";

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Writes one key into the appSettings of the executable's config file, adding the key or
        /// replacing its value.
        /// </summary>
        public void AddOrUpdateAppSettings(string key, string value)
        {
            try
            {
                var configFile     = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                var settings       = configFile.AppSettings.Settings;

                if (settings[key] == null)
                {
                    settings.Add(key, value);
                }
                else
                {
                    settings[key].Value = value;
                }

                var sectionInfo = configFile.AppSettings.SectionInformation;
                // The section is encrypted with the Windows DPAPI provider the first time it is
                // saved here. Reads through ConfigurationManager decrypt it, so OnLoad still gets
                // plain values.
                if (!sectionInfo.IsProtected)
                {
                    sectionInfo.ProtectSection("DataProtectionConfigurationProvider");
                }
                // ForceSave writes the section even when the configuration system detects no
                // change in it.
                sectionInfo.ForceSave = true;

                configFile.Save(ConfigurationSaveMode.Modified);
                // Refreshing drops the cached section, so the next
                // ConfigurationManager.AppSettings read returns the new values.
                ConfigurationManager.RefreshSection(configFile.AppSettings.SectionInformation.Name);
            }
            catch (ConfigurationErrorsException ex)
            {
                // Only configuration errors are caught here; other exceptions reach the caller.
                MessageBox.Show("Config dosyasına ayarlar yazılamadı!\n" + ex.Message);
            }
        }

        /// <summary>
        /// Saves the credentials from the settings tab, then repeats OnLoad's login and loading
        /// steps with them.
        /// </summary>
        private async void UserButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                username = UserNameTextBox.Text.Trim();
                password = PasswordTextBox.Password.Trim();
                // Both values must be non-empty after trimming, so a value of only spaces counts
                // as empty.
                if (username.Length < 1 || password.Length < 1)
                {
                    MessageBox.Show("Kullanıcı Adı ve Şifre boş olamaz!");
                    return;
                }
                AddOrUpdateAppSettings("username", username);
                AddOrUpdateAppSettings("password", password);

                MessageBox.Show("Kaydedildi!");

                await LoginTask();
                await QrUrunComboDoldur();
                await EslestirmeGridDoldur();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// A category change refills the product combo with the dtSefimUrun rows whose ProductGroup
        /// equals the chosen name and clears the dependent combos. It then selects the first
        /// product, which cascades into SefimUrunCombo_SelectionChanged.
        /// </summary>
        private void SefimKategoriCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SefimKategoriCombo.SelectedIndex > -1)
            {
                SefimUrunCombo.Items.Clear();
                SefimChoice1Combo.Items.Clear();
                SefimChoice2Combo.Items.Clear();
                SefimOptionCombo.Items.Clear();
                foreach (DataRow dr in dtSefimUrun.Rows)
                {
                    if (dr["ProductGroup"].ToString() == SefimKategoriCombo.SelectedValue.ToString())
                    {
                        SefimUrunCombo.Items.Add(new ComboData() { Id=dr["Id"].ToString(),Value=dr["ProductName"].ToString() });
                    }
                }
                SefimUrunCombo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Fills the Choice1 and option combos with rows whose ProductId equals the selected
        /// product Id and leaves them unselected. It then shows the product price plus the other
        /// price parts.
        /// </summary>
        private void SefimUrunCombo_SelectionChanged(object sender,SelectionChangedEventArgs e)
        {
            // Resetting first means a cleared selection (index -1) drops the product price from
            // later sums.
            fiyat = 0;
            if (SefimUrunCombo.SelectedIndex > -1)
            {

                SefimChoice1Combo.Items.Clear();
                SefimChoice2Combo.Items.Clear();
                SefimOptionCombo.Items.Clear();
                foreach (DataRow dr in dtSefimChoice1.Rows)
                {
                    if (dr["ProductId"].ToString() == SefimUrunCombo.SelectedValue.ToString())
                    {
                        SefimChoice1Combo.Items.Add(new ComboData() { Id = dr["Id"].ToString(), Value = dr["Name"].ToString() });
                    }
                }
                SefimChoice1Combo.SelectedIndex = -1;

                foreach (DataRow dr in dtSefimOptions.Rows)
                {
                    if (dr["ProductId"].ToString() == SefimUrunCombo.SelectedValue.ToString())
                    {
                        SefimOptionCombo.Items.Add(new ComboData() { Id = dr["Id"].ToString(), Value = dr["Name"].ToString() });
                    }
                }
                SefimOptionCombo.SelectedIndex = -1;

                foreach (DataRow dr in dtSefimUrun.Rows)
                {
                    if (dr["Id"].ToString() == SefimUrunCombo.SelectedValue.ToString())
                    {
                        fiyat = Convert.ToDouble(dr["Price"].ToString());
                        EslestirmeTextBox.Text = "Fiyat : " + (fiyat + fiyat1 + fiyat2 + fiyat3).ToString() + " TL";
                    }
                }
            }
        }

        /// <summary>
        /// Choice2 rows hang off Choice1 through Choice1Id, so picking a Choice1 refills the
        /// Choice2 combo, leaves it unselected and adds this choice's price.
        /// </summary>
        private void SefimChoice1Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            fiyat1 = 0;
            if (SefimChoice1Combo.SelectedIndex > -1)
            {
                SefimChoice2Combo.Items.Clear();
                foreach (DataRow dr in dtSefimChoice2.Rows)
                {
                    if (dr["Choice1Id"].ToString() == SefimChoice1Combo.SelectedValue.ToString())
                    {
                        SefimChoice2Combo.Items.Add(new ComboData() { Id = dr["Id"].ToString(), Value = dr["Name"].ToString() });
                    }
                }
                SefimChoice2Combo.SelectedIndex = -1;

                foreach (DataRow dr in dtSefimChoice1.Rows)
                {
                    if (dr["Id"].ToString() == SefimChoice1Combo.SelectedValue.ToString())
                    {
                        fiyat1 = Convert.ToDouble(dr["Price"].ToString());
                        EslestirmeTextBox.Text = "Fiyat : " + (fiyat + fiyat1 + fiyat2 + fiyat3).ToString() + " TL";
                    }
                }
            }
        }

        /// <summary>
        /// Only updates fiyat2 and the label; Choice2 has no dependent combo.
        /// </summary>
        private void SefimChoice2Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            fiyat2 = 0;
            if (SefimChoice2Combo.SelectedIndex > -1)
            {
                foreach (DataRow dr in dtSefimChoice2.Rows)
                {
                    if (dr["Id"].ToString() == SefimChoice2Combo.SelectedValue.ToString())
                    {
                        fiyat2 = Convert.ToDouble(dr["Price"].ToString());
                        EslestirmeTextBox.Text = "Fiyat : " + (fiyat + fiyat1 + fiyat2 + fiyat3).ToString() + " TL";
                    }
                }
            }
        }

        /// <summary>
        /// Only updates fiyat3 and the label; the option has no dependent combo.
        /// </summary>
        private void SefimOptionCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            fiyat3 = 0;
            if (SefimOptionCombo.SelectedIndex > -1)
            {
                foreach (DataRow dr in dtSefimOptions.Rows)
                {
                    if (dr["Id"].ToString() == SefimOptionCombo.SelectedValue.ToString())
                    {
                        fiyat3 = Convert.ToDouble(dr["Price"].ToString());
                        EslestirmeTextBox.Text = "Fiyat : " + (fiyat + fiyat1 + fiyat2 + fiyat3).ToString() + " TL";
                    }
                }
            }
        }

        /// <summary>
        /// Opens a fixed web address in the default browser. On .NET Core and later,
        /// UseShellExecute must be true for a URL to be passed to the shell.
        /// </summary>
        private void SkorLabel_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Process.Start(new ProcessStartInfo { FileName = "https://softwarehouse.example", UseShellExecute = true });
        }

        private void InterfonLabel_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Process.Start(new ProcessStartInfo { FileName = "https://partner.example", UseShellExecute = true });
        }

        private void SylaVelLabel_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Process.Start(new ProcessStartInfo { FileName = "https://menuservice.example", UseShellExecute = true });
        }

        /// <summary>
        /// Searches local products by name for the single-product tab and shows the matches in
        /// TekDataGrid. The query is the resource YeniUrunQuery with a filter appended.
        /// </summary>
        private async void TekAra_Click(object sender,RoutedEventArgs e)
        {
            try
            {
                if (TekUrunAdi.Text.Length < 1)
                {
                    MessageBox.Show("Ürün adı giriniz");
                    return;
                }

                string ConnectionStringFile = AppDomain.CurrentDomain.BaseDirectory + "connectionstring.txt";
                if (File.Exists(ConnectionStringFile))
                {
                    TekLog.AppendText("Ürün aranıyor...");

                    string connectionString = File.ReadAllText(ConnectionStringFile);
                    using SqlConnection conn = new SqlConnection(connectionString);
                    await conn.OpenAsync();

                    var QueryText = Properties.Resources.YeniUrunQuery;
                    // Kosul is compared with a three-digit string, one digit each for Choice1,
                    // Choice2 and option: '1' when the box is unchecked and '0' otherwise, so an
                    // indeterminate box counts as checked. Example: only Choice1 checked gives
                    // '011'. The resource query must end where a WHERE clause can follow.
                    QueryText += " WHERE Kosul='" + (TekChoice1.IsChecked == false ? "1" : "0") + (TekChoice2.IsChecked == false ? "1" : "0") + (TekOptions.IsChecked == false ? "1" : "0") + "'"+ " AND UrunAdi LIKE @UrunAdi ORDER BY KategoriAdi,UrunAdi";

                    SqlCommand cmd = new SqlCommand(QueryText, conn);
                    // The name goes in as a parameter wrapped in % signs, so any product whose
                    // UrunAdi contains the trimmed text matches.
                    cmd.Parameters.AddWithValue("@UrunAdi", "%" + TekUrunAdi.Text.Trim() + "%");
                    var result = await cmd.ExecuteReaderAsync();
                    DataTable dtSefimUrunler = new DataTable();
                    dtSefimUrunler.Load(result); result.Close(); cmd.Cancel();
                    conn.Close();

                    List<YeniUrunData> urunler = new List<YeniUrunData>();
                    foreach (DataRow dr in dtSefimUrunler.Rows)
                    {
                        // An empty SatisFiyati becomes "0", and a comma becomes a dot, so "12,50"
                        // is sent as "12.50". AciklamaChoice is true when either choice box is
                        // checked.
                        urunler.Add(new YeniUrunData() {
                            KategoriAdi      = dr["KategoriAdi"].ToString(),
                            UrunAdi          = dr["UrunAdi"].ToString(),
                            SatisFiyati      = string.IsNullOrEmpty(dr["SatisFiyati"].ToString()) ? "0":dr["SatisFiyati"].ToString().Replace(',','.'),
                            Aciklama         = dr["Aciklama"].ToString(),
                            SefimID          = dr["SefimID"].ToString(),
                            Choice1ID        = dr["Choice1ID"].ToString(),
                            Choice2ID        = dr["Choice2ID"].ToString(),
                            OptionID         = dr["OptionID"].ToString(),
                            AciklamaChoice = TekChoice1.IsChecked == true || TekChoice2.IsChecked == true,
                            AciklamaOption = TekOptions.IsChecked == true,
                        });
                    }
                
                    // The column indexes follow the grid's columns for YeniUrunData. Only the
                    // first four stay visible, column 2 is read-only, and columns 4 through 9 are
                    // hidden.
                    TekDataGrid.ItemsSource  = urunler;
                    // With CanUserAddRows off, the grid shows no new-row placeholder, so only
                    // YeniUrunData objects reach the upload.
                    TekDataGrid.CanUserAddRows= false;
                    TekDataGrid.Columns[0].Width = new DataGridLength(20, DataGridLengthUnitType.Star);
                    TekDataGrid.Columns[1].Width = new DataGridLength(30, DataGridLengthUnitType.Star);
                    TekDataGrid.Columns[2].Width = new DataGridLength(10, DataGridLengthUnitType.Star);
                    TekDataGrid.Columns[2].IsReadOnly = true;
                    TekDataGrid.Columns[3].Width = new DataGridLength(40, DataGridLengthUnitType.Star);
                    TekDataGrid.Columns[4].Visibility = Visibility.Collapsed;
                    TekDataGrid.Columns[5].Visibility = Visibility.Collapsed;
                    TekDataGrid.Columns[6].Visibility = Visibility.Collapsed;
                    TekDataGrid.Columns[7].Visibility = Visibility.Collapsed;
                    TekDataGrid.Columns[8].Visibility = Visibility.Collapsed;
                    TekDataGrid.Columns[9].Visibility = Visibility.Collapsed;


                    TekLog.AppendText("OK\n");
                }
                else
                {
                    TekLog.AppendText("SQL ayarları bulunamadı : Programı Şefim klasörünün içerisinde çalıştırın!\n");
                }
            }
            catch (Exception ex)
            {
                TekLog.AppendText(ex.Message + "\n");
            }
        }

        /// <summary>
        /// Sends TekDataGrid's rows as new products in batches of 500, then reloads the remote
        /// product list and mappings so the new products appear. Unlike the price upload, it does
        /// not try to log in.
        /// </summary>
        private async void TekGonder_Click(object sender,RoutedEventArgs e)
        {
            try
            {
                if (token == null)
                {
                    TekLog.AppendText("QrMenü kullanıcı girişi yapılmamış!\n");
                    return;
                }

                if (TekDataGrid.Items.Count < 1)
                {
                    TekLog.AppendText("Kaydedilecek ürün yok!\n");
                    return;
                }

                foreach (var dt in SplitList(TekDataGrid.ItemsSource,500))
                {
                    var obj = new { Table = dt };

                    TekLog.AppendText("Sunucuya gönderiliyor...\n");
                    var JSONString = JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.Indented);
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                    var result  = await client.PostAsync("/api/entegrasyon/urun", new StringContent(JSONString, Encoding.UTF8, "application/json"));
                    var content = await result.Content.ReadAsStringAsync();
                    TekLog.AppendText(content + "\n");
                }
                await QrUrunComboDoldur();
                await EslestirmeGridDoldur();
            }
            catch (Exception ex)
            {
                TekLog.AppendText(ex.Message + "\n");
            }
        }

        /// <summary>
        /// Keeps the log scrolled to its last line as text is appended.
        /// </summary>
        private void YeniTextBox_TextChanged(object sender,TextChangedEventArgs e)
        {
            ((TextBox)sender).ScrollToEnd();
        }

        /// <summary>
        /// Works like TekAra_Click without the name filter: it loads every local product whose
        /// Kosul matches the three check boxes into YeniDataGrid.
        /// </summary>
        private async void YeniYenileButon_Click(object sender,RoutedEventArgs e)
        {
            try
            {
                string ConnectionStringFile = AppDomain.CurrentDomain.BaseDirectory + "connectionstring.txt";
                if (File.Exists(ConnectionStringFile))
                {
                    YeniTextBox.AppendText("Şefim ürünleri alınıyor...");

                    string connectionString = File.ReadAllText(ConnectionStringFile);
                    using SqlConnection conn = new SqlConnection(connectionString);
                    await conn.OpenAsync();

                    var QueryText    = Properties.Resources.YeniUrunQuery;
                    QueryText       += " WHERE Kosul='"
                                       +(YeniChoice1CheckBox.IsChecked == false ? "1":"0")
                                       +(YeniChoice2CheckBox.IsChecked == false ? "1":"0")
                                       +(YeniOptionCheckBox.IsChecked == false ? "1":"0")
                                       +"'"
                                       +" ORDER BY KategoriAdi,UrunAdi";

                    SqlCommand     cmd      = new SqlCommand(QueryText, conn);
                    var            result   = await cmd.ExecuteReaderAsync();
                    DataTable      dtSefimUrunler = new DataTable();
                    dtSefimUrunler.Load(result);
                    result.Close();
                    cmd.Cancel();
                    conn.Close();

                    List<YeniUrunData> urunler = new List<YeniUrunData>();
                    foreach (DataRow dr in dtSefimUrunler.Rows)
                    {
                        urunler.Add(new YeniUrunData() {
                            KategoriAdi      = dr["KategoriAdi"].ToString(),
                            UrunAdi          = dr["UrunAdi"].ToString(),
                            SatisFiyati      = string.IsNullOrEmpty(dr["SatisFiyati"].ToString()) ? "0":dr["SatisFiyati"].ToString().Replace(',','.'),
                            Aciklama         = dr["Aciklama"].ToString(),
                            SefimID          = dr["SefimID"].ToString(),
                            Choice1ID        = dr["Choice1ID"].ToString(),
                            Choice2ID        = dr["Choice2ID"].ToString(),
                            OptionID         = dr["OptionID"].ToString(),
                            AciklamaChoice = YeniChoice1CheckBox.IsChecked == true || YeniChoice2CheckBox.IsChecked == true,
                            AciklamaOption = YeniOptionCheckBox.IsChecked == true,
                        });
                    }
                
                    YeniDataGrid.ItemsSource     = urunler;
                    YeniDataGrid.CanUserAddRows  = false;
                    YeniDataGrid.Columns[0].Width = new DataGridLength(20,DataGridLengthUnitType.Star);
                    YeniDataGrid.Columns[1].Width = new DataGridLength(30,DataGridLengthUnitType.Star);
                    YeniDataGrid.Columns[2].Width = new DataGridLength(10,DataGridLengthUnitType.Star);
                    YeniDataGrid.Columns[2].IsReadOnly = true;
                    YeniDataGrid.Columns[3].Width = new DataGridLength(40, DataGridLengthUnitType.Star);
                    YeniDataGrid.Columns[4].Visibility = Visibility.Collapsed;
                    YeniDataGrid.Columns[5].Visibility = Visibility.Collapsed;
                    YeniDataGrid.Columns[6].Visibility = Visibility.Collapsed;
                    YeniDataGrid.Columns[7].Visibility = Visibility.Collapsed;
                    YeniDataGrid.Columns[8].Visibility = Visibility.Collapsed;
                    YeniDataGrid.Columns[9].Visibility = Visibility.Collapsed;


                    YeniTextBox.AppendText("OK\n");
                }
                else
                {
                    YeniTextBox.AppendText("SQL ayarları bulunamadı : Programı Şefim klasörünün içerisinde çalıştırın!\n");
                }
            }
            catch (Exception ex)
            {
                YeniTextBox.AppendText(ex.Message + "\n");
            }
        }

        /// <summary>
        /// Uploads YeniDataGrid in batches, as TekGonder_Click does. It reads Items rather than
        /// ItemsSource, which holds only YeniUrunData because CanUserAddRows was turned off.
        /// </summary>
        private async void YeniKaydetButon_Click(object sender,RoutedEventArgs e)
        {
            try
            {
                if (token == null)
                {
                    YeniTextBox.AppendText("QrMenü kullanıcı girişi yapılmamış!\n");
                    return;
                }

                if (YeniDataGrid.Items.Count < 1)
                {
                    YeniTextBox.AppendText("Şefim ürün listesi hazırlanmamış!\n");
                    return;
                }

                foreach (var dt in SplitList(YeniDataGrid.Items, 500))
                {
                    var obj = new { Table = dt };

                    YeniTextBox.AppendText("Sunucuya gönderiliyor...\n");
                    var JSONString = JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.Indented);
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                    var result  = await client.PostAsync("/api/entegrasyon/urun", new StringContent(JSONString, Encoding.UTF8, "application/json"));
                    var content = await result.Content.ReadAsStringAsync();
                    YeniTextBox.AppendText(content + "\n");
                }
                await QrUrunComboDoldur();
                await EslestirmeGridDoldur();
            }
            catch (Exception ex)
            {
                YeniTextBox.AppendText(ex.Message + "\n");
            }
        }

        /// <summary>
        /// Splits a table into copies of at most batchSize rows that share its columns and are
        /// named Table_1, Table_2 and so on. Clone copies the schema only, and rows are filled in
        /// one by one.
        /// </summary>
        private List<DataTable> SplitTable(DataTable originalTable, int batchSize)
        {
            List<DataTable> tables = new List<DataTable>();

            int i = 0;
            int j = 1;
            var clone = originalTable.Clone();
            clone.TableName = "Table_" + j;
            clone.Clear();
            foreach (DataRow row in originalTable.Rows)
            {
                var newRow = clone.NewRow();
                // Values are copied through ItemArray because a DataRow can belong to only one
                // table; adding the original row here would throw.
                newRow.ItemArray = row.ItemArray;
                clone.Rows.Add(newRow);
                i++;
                // When i reaches batchSize the full chunk is stored and a fresh one is started. A
                // batchSize of zero or less never matches after i++, so all rows end up in one
                // table.
                if (i == batchSize)
                {
                    tables.Add(clone);
                    j++;
                    clone = originalTable.Clone();
                    clone.TableName = "Table_" + j;
                    clone.Clear();
                    i = 0;
                }
            }
            // The final partial chunk is kept only if it has rows, so 1,000 rows at 500 give
            // exactly two tables, not a third empty one.
            if (clone.Rows.Count > 0)
            {
                tables.Add(clone);
                j++;
                clone = originalTable.Clone();
                clone.TableName = "Table_" + j;
                clone.Clear();
            }

            return tables;
        }

        /// <summary>
        /// Turns a sequence of YeniUrunData into DataTables of at most batchSize rows, using the
        /// same chunking and naming as SplitTable. Any item that is not YeniUrunData makes the
        /// foreach cast throw.
        /// </summary>
        private List<DataTable> SplitList(IEnumerable input, int batchSize)
        {
            List<DataTable> tables = new List<DataTable>();

            int i       = 0;
            int j       = 1;
            var clone   = new DataTable();
            clone.TableName = "Table_" + j;
            
            // The columns are added without a type, so they hold strings. Their names are the JSON
            // keys the product endpoint receives, in this fixed order.
            clone.Columns.Add("Aciklama");
            clone.Columns.Add("AciklamaChoice");
            clone.Columns.Add("AciklamaOption");
            clone.Columns.Add("Choice1ID");
            clone.Columns.Add("Choice2ID");
            clone.Columns.Add("KategoriAdi");
            clone.Columns.Add("OptionID");
            clone.Columns.Add("SatisFiyati");
            clone.Columns.Add("SefimID");
            clone.Columns.Add("UrunAdi");

            clone.Clear();
            foreach (YeniUrunData urun in input)
            {
                var newRow = clone.NewRow();
                newRow["Aciklama"]      = urun.Aciklama;
                // Booleans are stored as 1 or 0, matching the "1" convention the mapping replies
                // use.
                newRow["AciklamaChoice"] = urun.AciklamaChoice ? 1:0;
                newRow["AciklamaOption"] = urun.AciklamaOption ? 1:0;
                newRow["Choice1ID"]     = urun.Choice1ID;
                newRow["Choice2ID"]     = urun.Choice2ID;
                newRow["KategoriAdi"]   = urun.KategoriAdi;
                newRow["OptionID"]      = urun.OptionID;
                newRow["SatisFiyati"]   = urun.SatisFiyati;
                newRow["SefimID"]       = urun.SefimID;
                newRow["UrunAdi"]       = urun.UrunAdi;
                clone.Rows.Add(newRow);
                i++;
                if (i == batchSize)
                {
                    tables.Add(clone);
                    j++;
                    clone = new DataTable();
                    clone.TableName = "Table_" + j;

                    clone.Columns.Add("Aciklama");
                    clone.Columns.Add("AciklamaChoice");
                    clone.Columns.Add("AciklamaOption");
                    clone.Columns.Add("Choice1ID");
                    clone.Columns.Add("Choice2ID");
                    clone.Columns.Add("KategoriAdi");
                    clone.Columns.Add("OptionID");
                    clone.Columns.Add("SatisFiyati");
                    clone.Columns.Add("SefimID");
                    clone.Columns.Add("UrunAdi");

                    clone.Clear();
                    i = 0;
                }
            }
            // As in SplitTable, the last chunk is added only when it holds rows, so an empty input
            // returns an empty list and no post is made.
            if (clone.Rows.Count > 0)
            {
                tables.Add(clone);
                j++;
                clone = new DataTable();
                clone.TableName = "Table_" + j;

                clone.Columns.Add("Aciklama");
                clone.Columns.Add("AciklamaChoice");
                clone.Columns.Add("AciklamaOption");
                clone.Columns.Add("Choice1ID");
                clone.Columns.Add("Choice2ID");
                clone.Columns.Add("KategoriAdi");
                clone.Columns.Add("OptionID");
                clone.Columns.Add("SatisFiyati");
                clone.Columns.Add("SefimID");
                clone.Columns.Add("UrunAdi");

                clone.Clear();
            }

            return tables;
        }
    }
}
