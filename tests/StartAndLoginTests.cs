/*
 * Checks start-up, login with an OTP, OTP resend, the version check, loss of connection, logout,
 * settings and the menu on a simulated phone against a local API. Several tests log in on one
 * phone, dispose it, and start another on the same data folder to check what survives a restart.
 * OTPs are read from the local API, so a test can enter the right one or one that surely differs.
 */
using System.IO;
using EvneTec.Services;
using EvneTec.Views;
using Xamarin.Forms;
using Xunit;

namespace EvneTec.Tests
{
    // Jobs 1-5, 8, 20, 21: start, log in, resend OTP, update check, no connection, log out, settings, menu.
    public class StartAndLoginTests
    {
        [Fact]
        public void Start_ShowsLogin_AndWithAStoredNumberTheHomePageInTheMenuPagesDetail()
        {
            using var api = new SwcApi();
            string folder;
            // A first start with no stored number shows Login with no alert and creates the local
            // database file.
            using (var phone = new Phone(api))
            {
                Assert.IsType<Login>(phone.App.CurrentPage);
                Assert.Null(phone.App.WaitingAlert);
                Assert.True(File.Exists(Path.Combine(phone.DataFolder, "EvneTecSQLite.db3")));
                phone.LogIn(api);
                folder = phone.DataFolder;
            }
            // Starting again on the same folder with the number stored opens home inside the
            // detail navigation of the menu page.
            using (var phone = new Phone(api, folder))
            {
                var main = Assert.IsType<MainPage>(((NavigationPage)Application.Current.MainPage).CurrentPage);
                Assert.IsType<CategoryorFileStatusPage>(((NavigationPage)main.Detail).CurrentPage);
                Assert.IsType<CategoryorFileStatusPage>(phone.App.CurrentPage);
            }
        }

        [Fact]
        public void LogIn_ChecksTheNumber_RefusesAnUnknownNumberAndAWrongOtp_ThenStoresTheNumberAndOpensHome()
        {
            using var api = new SwcApi();
            using var phone = new Phone(api);
            var app = phone.App;
            // Reads the mobile number error label after each tap.
            string Error() => app.Find<Label>("lblMobNumError").Text;

            // Number checks in order: empty, too short, more than 10 digits, then a well-formed
            // number the API does not know; the OTP field stays hidden throughout.
            app.Tap("Button1");
            Assert.Equal("Please enter mobile number", Error());
            app.Type("MobileNumber", "98765");
            app.Tap("Button1");
            Assert.Equal("Please enter valid  mobile number", Error());
            app.Type("MobileNumber", "98765432101");
            app.Tap("Button1");
            Assert.Equal("Mobile number should not exceed 10 digits", Error());
            app.Type("MobileNumber", "9000000000");
            app.Tap("Button1");
            Assert.Equal("Mobile Number is not Authorized for accessing application", Error());
            Assert.False(app.Find<Entry>("OTP").IsVisible);

            app.Type("MobileNumber", "9876543210");
            app.Tap("Button1");
            Assert.True(app.Find<Entry>("OTP").IsVisible);
            var otp = api.Otp("9876543210");
            // Picks whichever of 1111 and 2222 differs from the issued OTP, so the attempt is
            // always wrong.
            app.Type("OTP", otp == "1111" ? "2222" : "1111");
            app.Tap("Button2");
            Assert.True(app.Find<Label>("lblError").IsVisible);
            Assert.IsType<Login>(app.CurrentPage);

            // the number asks for an OTP again elsewhere: the API checks the OTP, so only its latest one is accepted
            if (new DataStore().GetOtp("9876543210").Result != otp)
            {
                app.Type("OTP", otp);
                app.Tap("Button2");
                Assert.IsType<Login>(app.CurrentPage);
            }
            // The API's current OTP is read again here, after the GetOtp call above may have
            // replaced it.
            app.Type("OTP", api.Otp("9876543210"));
            app.Tap("Button2");
            Assert.IsType<CategoryorFileStatusPage>(app.CurrentPage);
            // The number is stored with JSON quotes.
            Assert.Equal("\"9876543210\"", Application.Current.Properties["mobileNumber"]);
        }

        [Fact]
        public void ResendOtp_IssuesANewOtp_AndOnlyTheNewOneIsAccepted()
        {
            using var api = new SwcApi();
            using var phone = new Phone(api);
            var app = phone.App;
            app.Type("MobileNumber", "9876543210");
            app.Tap("Button1");
            var first = api.Otp("9876543210");
            app.Tap("ResendOtp");
            var second = api.Otp("9876543210");
            // Two OTPs can come out equal, so the old one is tried only when they differ.
            if (first != second)
            {
                app.Type("OTP", first);
                app.Tap("Button2");
                Assert.True(app.Find<Label>("lblError").IsVisible);
            }
            app.Type("OTP", second);
            app.Tap("Button2");
            Assert.IsType<CategoryorFileStatusPage>(app.CurrentPage);
        }

        [Fact]
        public void UpdateCheck_AnotherVersionAsksToUpdate_ClearsTheProperties_AndOpensTheStore()
        {
            // Not in a using block, because it is disposed explicitly below to free its port.
            var api = new SwcApi();
            using var phone = new Phone(api);
            phone.LogIn(api);
            Assert.Null(phone.App.WaitingAlert);
            api.Dispose();
            var data = Path.Combine(Directory.CreateTempSubdirectory("evnetec-api-").FullName, "data.json");
            // Copies the API data with the latest version raised from 2.3 to 2.4 and serves it on
            // the same port.
            File.WriteAllText(data, File.ReadAllText(SwcApi.DataFile).Replace("\"LatestVersion\": \"2.3\"", "\"LatestVersion\": \"2.4\""));
            using var newer = new SwcApi(data, api.Port);

            // Going back ends on Login with the update alert; answering it empties the properties
            // and opens the store address.
            phone.App.Back();
            Assert.IsType<Login>(phone.App.CurrentPage);
            Assert.Equal("Update app to latest version to proceed", phone.App.WaitingAlert.Message);
            phone.App.Answer("ok");
            Assert.Empty(Application.Current.Properties);
            Assert.Contains("https://play.google.com/store/apps/details?id=com.evnetec.swc", phone.App.OpenedUris);
        }

        [Fact]
        public void NoConnection_LoginAndHomeRefreshShowTheAlert_AndSendNothing()
        {
            using var api = new SwcApi();
            // The airplane setting holds only while this phone starts, so the alert shows at
            // start-up.
            using (new Setting("EVNETEC_AIRPLANE", "1"))
            using (var phone = new Phone(api))
            {
                Assert.Equal("No Internet Connection!", phone.App.WaitingAlert.Message);
            }
            using (var phone = new Phone(api))
            {
                phone.LogIn(api);
                // Here the setting holds only for the refresh.
                using (new Setting("EVNETEC_AIRPLANE", "1"))
                {
                    phone.App.Tap("Refresh");
                    Assert.Equal("No Internet Connection!", phone.App.WaitingAlert.Message);
                    phone.App.Answer("ok");
                    // The five files fetched at login stay in the local table after the failed
                    // refresh.
                    Assert.Equal(5, App.Database.GetFilesList().Result.Count);
                }
            }
        }

        [Fact]
        public void Logout_AsksFirst_YesClearsThePropertiesAndTables_AndShowsLogin()
        {
            using var api = new SwcApi();
            using var phone = new Phone(api);
            phone.LogIn(api);
            phone.App.Tap("Logout");
            Assert.Equal("Logout?", phone.App.WaitingAlert.Title);
            // Answering no keeps the session; yes empties the properties, the files table and the
            // section table.
            phone.App.Answer("no");
            Assert.IsType<CategoryorFileStatusPage>(phone.App.CurrentPage);
            Assert.True(Application.Current.Properties.ContainsKey("mobileNumber"));

            phone.App.Tap("Logout");
            phone.App.Answer("yes");
            Assert.IsType<Login>(phone.App.CurrentPage);
            Assert.Empty(Application.Current.Properties);
            Assert.Empty(App.Database.GetFilesList().Result);
            Assert.Empty(App.Database.GetSectionDetails().Result);

            phone.LogIn(api);
            // Logout also works from a file's feasibility page and returns to Login.
            phone.OpenFile(0, 0, "btnFeasibility");
            phone.App.Tap("Logout");
            phone.App.Answer("yes");
            Assert.IsType<Login>(phone.App.CurrentPage);
        }

        [Fact]
        public void Settings_OfflineModeIsStored_AndShownAgain_AlsoAfterARestart()
        {
            using var api = new SwcApi();
            string folder;
            using (var logIn = new Phone(api))
            {
                logIn.LogIn(api);
                folder = logIn.DataFolder;
            }
            using (var phone = new Phone(api, folder))
            {
                phone.App.Tap("Menu");
                // Menu index 1 opens Settings, and the toggle is stored as the string "true".
                phone.App.Choose("navigationDrawerList", 1);
                phone.App.Toggle("btnSwitch");
                Assert.Equal("true", Application.Current.Properties["OfflineStorage"]);
                phone.App.Tap("Menu");
                // Leaving for home and coming back shows the switch still on.
                phone.App.Choose("navigationDrawerList", 0);
                phone.App.Tap("Menu");
                phone.App.Choose("navigationDrawerList", 1);
                Assert.True(phone.App.Find<Switch>("btnSwitch").IsToggled);
            }
            // A third phone on the same folder shows the setting after a restart.
            using (var phone = new Phone(api, folder))
            {
                phone.App.Tap("Menu");
                phone.App.Choose("navigationDrawerList", 1);
                Assert.True(phone.App.Find<Switch>("btnSwitch").IsToggled);
            }
        }

        [Fact]
        public void Menu_ListsHomeAndSettings_AndShowsTheChosenOneAsTheDetail()
        {
            using var api = new SwcApi();
            string folder;
            using (var logIn = new Phone(api))
            {
                logIn.LogIn(api);
                folder = logIn.DataFolder;
            }
            using var phone = new Phone(api, folder);
            phone.App.Tap("Menu");
            // Reads the rendered menu text to find both entries.
            var shown = phone.App.Show();
            Assert.Contains("Home", shown);
            Assert.Contains("Settings", shown);
            // Index 1 shows Settings and index 0 shows home, each as the current page.
            phone.App.Choose("navigationDrawerList", 1);
            Assert.IsType<SettingsPage>(phone.App.CurrentPage);
            phone.App.Tap("Menu");
            phone.App.Choose("navigationDrawerList", 0);
            Assert.IsType<CategoryorFileStatusPage>(phone.App.CurrentPage);
        }
    }
}
