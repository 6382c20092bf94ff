/*
 * Checks the home page, refresh, categories, pending files, file details, documents and file
 * status through a logged-in Phone and a local SwcApi. Assertions read the page's controls, the
 * keys the app keeps in Application.Current.Properties, and the app's local database through
 * App.Database. OpenCategory and ShownFiles are shared by the file tests. The first test also
 * disposes the API and reopens the same data folder to check what survives a restart.
 */
using System.Linq;
using EvneTec.Models;
using EvneTec.Services;
using EvneTec.Views;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xunit;

namespace EvneTec.Tests
{
    // Jobs 6, 7, 9, 10, 11, 12, 19: home, refresh, categories, pending files, file details, documents, file status.
    public class HomeAndFilesTests
    {
        /// <summary>
        /// sectionDetails holds the chosen section as JSON; this returns its code.
        /// </summary>
        static string StoredSection() => JsonConvert.DeserializeObject<Section>((string)Application.Current.Properties["sectionDetails"]).SectionCodeField;

        [Fact]
        public void Home_ShowsTheManagersSections_ChoosesAndStoresOne_AndKeepsThemAndTheFilesInTheDb()
        {
            using var api = new SwcApi();
            string folder;
            using (var phone = new Phone(api))
            {
                phone.LogIn(api);
                var sections = phone.App.Find<Picker>("Picker_Sections");
                Assert.Equal(new[] { "0101-Banjara Hills", "0102-Jubilee Hills" }, sections.Items);
                // The first section is chosen and stored on login without any pick.
                Assert.Equal(0, sections.SelectedIndex);
                Assert.Equal("0101", StoredSection());
                Assert.True(phone.App.Find<Button>("btnFeasibility").IsEnabled);
                Assert.Equal("OFFLINE FILES (0)", phone.App.Find<Button>("btnOfflineFiles").Text);
                // Login fills the local database with five files.
                Assert.Equal(5, App.Database.GetFilesList().Result.Count);

                phone.App.Pick("Picker_Sections", 1);
                Assert.Equal("0102", StoredSection());
                folder = phone.DataFolder;
            }
            // The second phone on the same folder finds both sections and the second one still
            // chosen, with the API no longer running.
            api.Dispose();
            using (var phone = new Phone(api, folder))
            {
                var sections = phone.App.Find<Picker>("Picker_Sections");
                Assert.Equal(2, sections.Items.Count);
                Assert.Equal(1, sections.SelectedIndex);
            }
        }

        [Fact]
        public void Refresh_DownloadsThePendingFilesWithTheirChildren_AndTheSectionsAgain()
        {
            using var api = new SwcApi();
            using var phone = new Phone(api);
            phone.LogIn(api);
            // The charge is saved straight through the API, so the local list lacks it until
            // Refresh downloads FN1001's charges again.
            var answer = new DataStore().SaveRoadCuttingCharge(new RoadCutting { FileNo = "FN1001", RoadType = "ORD", CuttingLength = 2, CuttingDepth = 1 }).Result;
            Assert.Contains("successfully", answer);
            Assert.DoesNotContain(App.Database.GetConnectionFeasibilityRoadCuttingChargesList("FN1001").Result, c => c.RoadType == "ORD");

            phone.App.Tap("Refresh");
            Assert.Null(phone.App.WaitingAlert);
            Assert.Contains(App.Database.GetConnectionFeasibilityRoadCuttingChargesList("FN1001").Result, c => c.RoadType == "ORD");
            Assert.Equal(2, App.Database.GetFileDocuments("FN1001").Result.Count);
            // Refresh also reloads the file's two documents and the two sections.
            Assert.Equal(2, App.Database.GetSectionDetails().Result.Count);
        }

        [Fact]
        public void Categories_NeedASection_ThenCountTheSectionsPendingFiles_AndOpenTheChosenOnesFiles()
        {
            using var api = new SwcApi();
            using var phone = new Phone(api);
            phone.LogIn(api);
            // Picking -1 clears the section, which the Feasibility button requires.
            phone.App.Pick("Picker_Sections", -1);
            phone.App.Tap("btnFeasibility");
            Assert.Equal("Select section code to proceed", phone.App.WaitingAlert.Title);
            phone.App.Answer("ok");

            phone.App.Pick("Picker_Sections", 0);
            phone.App.Tap("btnFeasibility");
            Assert.IsType<CategoryPage>(phone.App.CurrentPage);
            var counts = phone.App.Find<ListView>("ItemsListView").ItemsSource.Cast<MobileAppCategoryCount>();
            // The pending count of each category in section 0101, including a category with none.
            Assert.Equal(new[] { "0001:2", "0002:1", "0004:0" }, counts.Select(c => c.CategoryCodeField + ":" + c.CategoryCountField));
            phone.App.Choose("ItemsListView", 0);
            Assert.IsType<PendingFilesListPage>(phone.App.CurrentPage);
            // Stored JSON-encoded, hence the quotes.
            Assert.Equal("\"0001\"", Application.Current.Properties["categoryId"]);
        }

        static void OpenCategory(Phone phone, int category)
        {
            phone.App.Tap("btnFeasibility");
            phone.App.Choose("ItemsListView", category);
        }

        /// <summary>
        /// File numbers in the list's current order.
        /// </summary>
        static string[] ShownFiles(Phone phone) =>
            phone.App.Find<ListView>("ItemsListView").ItemsSource.Cast<PendingFiles>().Select(f => f.FileNumber).ToArray();

        [Fact]
        public void PendingFiles_ListTheCategorysFiles_SearchByNumber_AndOpenTheChosenFile()
        {
            using var api = new SwcApi();
            using var phone = new Phone(api);
            phone.LogIn(api);
            OpenCategory(phone, 0);
            Assert.Equal(new[] { "FN1001", "FN1002" }, ShownFiles(phone));

            // The search matches part of the file number; with no match the list hides and
            // NoFilesMessage shows, and an empty search restores the full list.
            phone.App.Type("searchbar", "1002");
            Assert.Equal(new[] { "FN1002" }, ShownFiles(phone));
            phone.App.Type("searchbar", "9999");
            Assert.False(phone.App.Find<ListView>("ItemsListView").IsVisible);
            Assert.True(phone.App.Find<StackLayout>("NoFilesMessage").IsVisible);
            phone.App.Type("searchbar", "");
            Assert.Equal(new[] { "FN1001", "FN1002" }, ShownFiles(phone));

            // Index 1 opens FN1002's details.
            phone.App.Choose("ItemsListView", 1);
            Assert.IsType<PendingFilesDetailPage>(phone.App.CurrentPage);
            Assert.Contains("Anitha Sharma", phone.App.Show());
        }

        [Fact]
        public void FileDetails_ShowTheFile_AndOpenItsPagesForThisFile()
        {
            using var api = new SwcApi();
            using var phone = new Phone(api);
            phone.LogIn(api);
            OpenCategory(phone, 0);
            phone.App.Choose("ItemsListView", 0);
            var shown = phone.App.Show();
            foreach (var field in new[] { "FN1001", "Suresh Reddy", "Plot 12, Road No 3, Banjara Hills", "9000000001", "200", "Domestic", "15 MM", "150 MM", "Pending for Feasibility" })
                Assert.Contains(field, shown);

            // Documents stores the file number and customer name JSON-encoded; Back returns to the
            // details before each next button.
            phone.App.Tap("btnDocuments");
            Assert.IsType<DocumentsListPage>(phone.App.CurrentPage);
            Assert.Equal("\"FN1001\"", Application.Current.Properties["fileNumber"]);
            Assert.Equal("\"Suresh Reddy\"", Application.Current.Properties["customerName"]);
            phone.App.Back();
            phone.App.Tap("btnRoadCutting");
            Assert.IsType<RoadCuttingPage>(phone.App.CurrentPage);
            phone.App.Back();
            phone.App.Tap("btnUploadImages");
            Assert.IsType<UploadImagesPage>(phone.App.CurrentPage);
            phone.App.Back();
            phone.App.Tap("btnFeasibility");
            Assert.IsType<FeasibilityPage>(phone.App.CurrentPage);
            Assert.Contains("Suresh Reddy", phone.App.Show());
        }

        [Fact]
        public void Documents_ListTheFilesDocuments_SearchByType_AndOpenTheChosenOnesAddress()
        {
            using var api = new SwcApi();
            using var phone = new Phone(api);
            phone.LogIn(api);
            phone.OpenFile(0, 0, "btnDocuments");
            var list = phone.App.Find<ListView>("ItemsListView");
            Assert.Equal(2, list.ItemsSource.Cast<FeasibilityDocumentDetails>().Count());

            // The search matches part of the document type; a type no document has shows
            // NoFilesMessage.
            phone.App.Type("searchbar", "Sale");
            Assert.Equal(new[] { "Sale Deed" }, list.ItemsSource.Cast<FeasibilityDocumentDetails>().Select(d => d.DocumentType));
            phone.App.Type("searchbar", "Licence");
            Assert.True(phone.App.Find<StackLayout>("NoFilesMessage").IsVisible);
            phone.App.Type("searchbar", "Sale");
            // Choosing a document opens its address, which is recorded in OpenedUris.
            phone.App.Choose("ItemsListView", 0);
            Assert.Contains("http://docs.watersupply.example/FN1001/SaleDeed.pdf", phone.App.OpenedUris);
        }

        [Fact]
        public void FileStatus_NeedsANumber_ShowsAKnownFilesStatus_AndSaysWhenNoneIsFound()
        {
            using var api = new SwcApi();
            using var phone = new Phone(api);
            phone.LogIn(api);
            phone.App.Tap("btnFileStatus");
            // Checking with no number shows the reqField message.
            phone.App.Tap("btnCheckStatus");
            Assert.True(phone.App.Find<StackLayout>("reqField").IsVisible);

            phone.App.Type("txtfileNumber", "FN1001");
            phone.App.Tap("btnCheckStatus");
            Assert.False(phone.App.Find<StackLayout>("reqField").IsVisible);
            Assert.Equal("Pending for Feasibility", phone.App.Find<Label>("lblFileStatus").Text);

            // An unknown number gives an alert and hides the Status section.
            phone.App.Type("txtfileNumber", "FN9999");
            phone.App.Tap("btnCheckStatus");
            Assert.Equal("No file details found with this file number", phone.App.WaitingAlert.Message);
            Assert.False(phone.App.Find<StackLayout>("Status").IsVisible);
        }
    }
}
