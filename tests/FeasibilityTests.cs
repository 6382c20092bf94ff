/*
 * Drives the feasibility form of pending file FN1001 through a Phone logged in against a local
 * SwcApi. The tests check the prefilled fields, each step's required messages, the plot area
 * conversion, the submit and the preview. Each test starts its own API and phone, and reads
 * results from the page controls, from Application.Current.Properties and from the API through a
 * fresh DataStore. FillSteps is shared by the submit and preview tests and leaves the form on its
 * third step with every required choice made.
 */
using System.IO;
using System.Text.Json.Nodes;
using EvneTec.Services;
using EvneTec.ViewModels;
using EvneTec.Views;
using Xamarin.Forms;
using Xunit;

namespace EvneTec.Tests
{
    // Jobs 13 and 14: the feasibility form (three steps) and its preview.
    public class FeasibilityTests
    {
        /// <summary>
        /// The exact alert text expected when a file has no feasibility header.
        /// </summary>
        const string NoHeader = "Please contact administrator, there is some issue with this file!";

        /// <summary>
        /// Reads a label's IsVisible through App.OnUi; the Req… labels it is used with are the
        /// form's required-field messages.
        /// </summary>
        static bool Shown(Phone phone, string name) => phone.App.OnUi(() => phone.App.Find<Label>(name).IsVisible);

        static string Text(Phone phone, string entry) => phone.App.Find<Entry>(entry).Text;

        // FN1001's form through its three steps as a user fills it, ending on the last step.
        static void FillSteps(Phone phone)
        {
            phone.App.Pick("Select Scheme", 0);
            phone.App.Type("No. of Flats", "2");
            phone.App.Tap("Next");
            phone.App.Pick("Picker_ConnectionBefore2006", 1);
            phone.App.Pick("Picker_ImprovementRequired", 0);
            phone.App.Pick("Select Water Main Size", 1);
            phone.App.Pick("Select Water Pipe Type", 0);
            phone.App.Type("CC Road", "4");
            phone.App.Type("BT Road", "6");
            phone.App.Type("Total Road Length to be Cut", "10");
            phone.App.Tap("Next");
            // Third step; the callers tap Submit or Preview themselves.
            phone.App.Pick("Select Docket", 1);
            phone.App.Pick("Select Tariff Category", 0);
            phone.App.Pick("Picker_ConnectionComesUnder", 0);
            phone.App.Pick("Picker_FeasibilityStatus", 0);
        }

        /// <summary>
        /// Asks the API, not the phone's database, for the file's status and takes the first row,
        /// so it shows whether a submit reached the server.
        /// </summary>
        static string Status(string fileNumber) => new DataStore().GetFileStatus(fileNumber).Result[0].ConnStatusDescField;

        [Fact]
        public void Feasibility_FilledThroughItsThreeSteps_IsSubmittedWithTheManagerAsApprover_AndClearsTheRoadLengths()
        {
            using var api = new SwcApi();
            using var phone = new Phone(api);
            phone.LogIn(api);
            // Category 0, file 0 is FN1001, whose details fill the page header.
            phone.OpenFile(0, 0, "btnFeasibility");
            var page = Assert.IsType<FeasibilityPage>(phone.App.CurrentPage);
            var shown = phone.App.Show();
            foreach (var text in new[] { "FN1001", "Suresh Reddy", "General Scheme | BPL Scheme", "0101" })
                Assert.Contains(text, shown);
            // prefilled from the pending file
            Assert.Equal("Domestic", phone.App.Find<Picker>("Picker_Category").Items[phone.App.Find<Picker>("Picker_Category").SelectedIndex]);
            Assert.Equal(0, phone.App.Find<Picker>("Picker_PipeSizeWater").SelectedIndex);
            Assert.Equal(0, phone.App.Find<Picker>("Picker_PipeSizeSewerage").SelectedIndex);
            Assert.Equal(200m, decimal.Round(decimal.Parse(Text(phone, "Plot Area in Sq Yards")), 6));
            Assert.Equal("150", Text(phone, "Total Plinth Area"));
            // Seeds the four per-file road length and charge keys so the test can prove that the
            // submit removes all of them.
            foreach (var key in new[] { "ccroadLength_", "btroadLength_", "orroadLength_", "roadCharges_" })
                phone.App.OnUi(() => Application.Current.Properties[key + "FN1001"] = "4");

            FillSteps(phone);
            phone.App.Tap("Submit");
            Assert.Equal("Feasibility details saved successfully for file number FN1001", phone.App.WaitingAlert.Message);
            phone.App.Answer("ok");

            Assert.IsType<CategoryorFileStatusPage>(phone.App.CurrentPage);
            foreach (var key in new[] { "ccroadLength_", "btroadLength_", "orroadLength_", "roadCharges_" })
                Assert.False(Application.Current.Properties.ContainsKey(key + "FN1001"));
            // The server status moves from Pending for Feasibility, which the required-messages
            // test still sees after a blocked submit, to Feasibility Approved.
            Assert.Equal("Feasibility Approved", Status("FN1001"));
            // Reads the details object the view model filled for the submit.
            var sent = phone.App.OnUi(() => ((FeasibilityViewModal)page.BindingContext).feasibilityDetails);
            Assert.Equal(("EMP1011", "K. Ramesh Kumar", "MANAGER(E)"), (sent.ApproveEmpId, sent.ApprovedBy, sent.ApproveDesignation));
            // The pickers' choices arrive as codes; the second-step pickers chosen at indices 1
            // and 0 arrive as 2 and 1, and the total road length typed as 10 (the 4 plus 6 of the
            // two road fields) arrives as 10m.
            Assert.Equal(("SCH01", "0001", "W15", "S150", "D0101B", "T01", 2, 1, 10m),
                (sent.SchemaCode, sent.AcceptedCategoryCode, sent.AcceptedWaterSizeCode, sent.AcceptedSewerageSizeCode, sent.DocketCode,
                 sent.TariffCategoryCode, sent.IsConstructionBefore2006, sent.IsImprovementRequired, sent.TotalRoadLengthToBeCut));
        }

        [Fact]
        public void EachStep_ShowsItsRequiredMessages_AndGoesOnOnlyWhenTheyAreMet()
        {
            // FN1001 with a category the API does not list, a fractional plot area and no sewerage pipe size: nothing of
            // step 1 but the plot areas and plinth area is prefilled
            var data = JsonNode.Parse(File.ReadAllText(SwcApi.DataFile));
            data["Files"][0]["CategoryType"] = "Residential";
            data["Files"][0]["PlotArea"] = "200.5";
            data["Files"][0]["SeweragePipeSize"] = "";
            var dataFile = Path.GetTempFileName();
            File.WriteAllText(dataFile, data.ToJsonString());
            using var api = new SwcApi(dataFile);
            // Deleted once the constructor returns, that is once the API accepts connections, so
            // the test relies on the API having read it by then.
            File.Delete(dataFile);
            using var phone = new Phone(api);
            phone.LogIn(api);
            phone.OpenFile(0, 0, "btnFeasibility");
            Assert.Equal(200.5m, decimal.Round(decimal.Parse(Text(phone, "Plot Area in Sq Yards")), 6));
            // A category the picker does not list leaves it unselected at -1.
            Assert.Equal(-1, phone.App.Find<Picker>("Picker_Category").SelectedIndex);
            // Typing 0 in yards also makes square metres 0, so with the plinth area all three
            // numbers count as missing, next to the four unselected pickers.
            phone.App.Type("Plot Area in Sq Yards", "0");
            phone.App.Type("Total Plinth Area", "0");
            phone.App.Tap("Next");
            var step1 = new[] { "ReqScheme", "ReqPlotAreaInYards", "ReqPlotAreaInSqMtrs", "ReqCategory", "ReqTotalPlinthArea", "ReqPipeSizeWater", "ReqPipeSizeSewerage" };
            foreach (var name in step1)
                Assert.True(Shown(phone, name), name);
            // tab2 staying hidden shows that Next did not advance.
            Assert.False(phone.App.Find<StackLayout>("tab2").IsVisible);

            phone.App.Pick("Select Scheme", 0);
            phone.App.Type("Plot Area in Sq Yards", "200");
            phone.App.Pick("Picker_Category", 0);
            phone.App.Type("Total Plinth Area", "150");
            phone.App.Pick("Picker_PipeSizeWater", 0);
            phone.App.Pick("Picker_PipeSizeSewerage", 0);
            // Each message hides as soon as its field is filled, before Next is tapped again.
            foreach (var name in step1)
                Assert.False(Shown(phone, name), name);
            phone.App.Tap("Next");

            phone.App.Tap("Next");
            foreach (var name in new[] { "ReqConnectionBefore2006", "ReqImprovementRequired", "ReqTotalRoadLengthToBeCut" })
                Assert.True(Shown(phone, name), name);
            Assert.False(phone.App.Find<StackLayout>("tab3").IsVisible);
            phone.App.Pick("Picker_ConnectionBefore2006", 0);
            // Index 1 of the improvement picker hides the ImprovementRequired section, after which
            // these three fields are enough for Next to reach the third step.
            phone.App.Pick("Picker_ImprovementRequired", 1);
            Assert.False(phone.App.Find<StackLayout>("ImprovementRequired").IsVisible);
            phone.App.Type("Total Road Length to be Cut", "5");
            phone.App.Tap("Next");

            phone.App.Tap("Submit");
            foreach (var name in new[] { "ReqDocketCode", "ReqTarrifCategories", "ReqConnectionComesUnder", "ReqFeasibilityStatus" })
                Assert.True(Shown(phone, name), name);
            // A blocked submit raises no alert and leaves the server status unchanged.
            Assert.Null(phone.App.WaitingAlert);
            Assert.Equal("Pending for Feasibility", Status("FN1001"));
            // Index 1 of ConnectionComesUnder shows the MID charges section and clears that
            // field's message.
            phone.App.Pick("Picker_ConnectionComesUnder", 1);
            Assert.True(phone.App.Find<StackLayout>("MIDCharges_stackLayout").IsVisible);
            Assert.False(Shown(phone, "ReqConnectionComesUnder"));
        }

        [Fact]
        public void AFileWithoutAFeasibilityHeader_GetsTheAdministratorMessage_AndGoesHome()
        {
            using var api = new SwcApi();
            using var phone = new Phone(api);
            phone.LogIn(api);
            // The second category's first file has no feasibility header in the API's data.
            phone.OpenFile(1, 0, "btnFeasibility");
            // Answering the alert leaves the form for the category or file status page.
            Assert.Equal(("Feasibility", NoHeader), (phone.App.WaitingAlert.Title, phone.App.WaitingAlert.Message));
            phone.App.Answer("ok");
            Assert.IsType<CategoryorFileStatusPage>(phone.App.CurrentPage);
        }

        [Fact]
        public void PlotArea_InYardsAndSquareMetres_ConvertBothWays()
        {
            using var api = new SwcApi();
            using var phone = new Phone(api);
            phone.LogIn(api);
            phone.OpenFile(0, 0, "btnFeasibility");
            // 120 yards shows 100.334448 square metres and 100 square metres shows 119.6 yards,
            // which agrees with dividing and multiplying by 1.196; 0 converts to 0.
            phone.App.Type("Plot Area in Sq Yards", "120");
            Assert.Equal(100.334448m, decimal.Round(decimal.Parse(Text(phone, "Plot Area in Sq Mtrs")), 6));
            phone.App.Type("Plot Area in Sq Mtrs", "100");
            Assert.Equal(119.6m, decimal.Parse(Text(phone, "Plot Area in Sq Yards")));
            phone.App.Type("Plot Area in Sq Yards", "0");
            Assert.Equal(0m, decimal.Parse(Text(phone, "Plot Area in Sq Mtrs")));
        }

        [Fact]
        public void Preview_ShowsTheEnteredDetails_AndItsSubmitReachesTheApi()
        {
            using var api = new SwcApi();
            using var phone = new Phone(api);
            phone.LogIn(api);
            phone.OpenFile(0, 0, "btnFeasibility");
            FillSteps(phone);
            phone.App.Tap("Preview");
            Assert.IsType<PreviewFeasibilityDetails>(phone.App.CurrentPage);
            // Show lists labels as lines of the form "label: text", so each expected value must
            // match a whole label.
            var shown = phone.App.Show().Split('\n');
            foreach (var text in new[] { "FN1001", "General Scheme", "Domestic", "150", "2", "15 MM" })
                Assert.Contains("label: " + text, shown);

            // With the API gone, the preview's Submit ends in an Error alert.
            api.Dispose();
            phone.App.Tap("Submit");
            Assert.Equal("Error", phone.App.WaitingAlert.Title);
            phone.App.Answer("ok");
            // A new API on the same port with the default data lets the retry reach the URL the
            // app already holds.
            using var again = new SwcApi(null, api.Port);
            phone.App.Tap("Submit");
            Assert.Equal("Feasibility Approved", Status("FN1001"));
            // Back returns to the form with its third-step docket choice kept.
            phone.App.Back();
            Assert.Null(phone.App.WaitingAlert);
            Assert.Equal(1, phone.App.Find<Picker>("Select Docket").SelectedIndex);
        }
    }
}
