/*
 * Runs a three-step form, shown as the panels tab1, tab2 and tab3, that collects feasibility
 * details for the file number and customer name read from the application's stored properties.
 * Picker handlers copy the view model's selected item or mapped value into
 * `viewModel.feasibilityDetails` and hide that field's required marker. Each Next button checks
 * its step's required values, shows a marker for every missing one, and moves on only when none is
 * missing. `OnAppearing` checks connectivity, login and the file's header before running
 * `LoadItemsCommand`. When the categories collection changes, the first step is prefilled from the
 * file's stored defaults.
 */
using System;
using System.Linq;
using EvneTec.Models;
using EvneTec.Views;
using EvneTec.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Acr.UserDialogs;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Plugin.ImageResizer;
using Plugin.Media;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;

namespace EvneTec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile), Preserve(AllMembers = true)]
    public partial class FeasibilityPage : ContentPage
    {
        /// <summary>
        /// One view model is created in the constructor and also used as the `BindingContext`, so
        /// XAML bindings and these handlers read and write the same `feasibilityDetails` object.
        /// </summary>
        FeasibilityViewModal viewModel;

        public FeasibilityPage()
        {
            InitializeComponent();
            viewModel = new FeasibilityViewModal(UserDialogs.Instance);
            // Stored properties hold JSON-serialized strings, so each value is deserialized. The
            // `fileNumber` and `customerName` keys must already exist, because the dictionary
            // indexer throws when a key is absent.
            viewModel.FileNumber = JsonConvert.DeserializeObject<string>(Xamarin.Forms.Application.Current.Properties["fileNumber"] as string);
            viewModel.CustomerName = JsonConvert.DeserializeObject<string>(Xamarin.Forms.Application.Current.Properties["customerName"] as string);
            // The handler is attached before `OnAppearing` runs `LoadItemsCommand`, so any change
            // to the categories collection during loading reaches the prefill step.
            viewModel.categories.CollectionChanged += categories_CollectionChanged;

            //  to populate Yes or No
            foreach (var item in viewModel.YesorNoList.Keys)
            {
                // Both pickers show the same `YesorNoList` keys as text. Their handlers map the
                // chosen text back through `YesorNoList` to the value stored in
                // `feasibilityDetails`.
                Picker_ConnectionBefore2006.Items.Add(item);
                Picker_ImprovementRequired.Items.Add(item);
            }

            // to populate Ghmc or not
            foreach (var item in viewModel.GHMCStatus.Keys)
            {
                Picker_ConnectionComesUnder.Items.Add(item);
            }

            //  to populate status
            foreach (var item in viewModel.RequestStatus.Keys)
            {
                Picker_FeasibilityStatus.Items.Add(item);
            }

            // The binding context is set after the fixed picker items are added.
            BindingContext = viewModel;
        }

        async void Logout_Clicked(object sender, EventArgs e)
        {
            // On confirmation, this clears and saves the stored properties and clears the offline
            // tables. It then calls `OnAppearing`, which pushes the Login page when connected,
            // because the `mobileNumber` key no longer exists.
            if (await DisplayAlert("Logout?", "Are you sure", "Yes", "No"))
            {
                Application.Current.Properties.Clear();
                await Xamarin.Forms.Application.Current.SavePropertiesAsync();
                await viewModel.OfflineDataStore.ClearAllTableData(false);
                OnAppearing();
            }
        }

        /// <summary>
        /// This runs on every change to the collection. Prefill runs only while the collection has
        /// items, so a change that leaves it empty, such as a clear, is skipped.
        /// </summary>
        void categories_CollectionChanged(object sender, EventArgs e)
        {
            if (viewModel.categories != null && viewModel.categories.Count != 0)
            {
                GetFieldsToPopulateInFirstLevel();
            }
        }

        void Picker_Scheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A `SelectedIndex` of -1 means nothing is selected. In that case the values already
            // in `feasibilityDetails` are left as they were.
            if ((sender as Picker).SelectedIndex != -1)
            {
                viewModel.feasibilityDetails.SchemaCode = viewModel.SelectedScheme.Code;
                viewModel.feasibilityDetails.Scheme = viewModel.SelectedScheme;
                ReqScheme.IsVisible = false;
            }
        }

        async void Picker_Category_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((sender as Picker).SelectedIndex != -1)
            {
                viewModel.feasibilityDetails.AcceptedCategoryCode = viewModel.SelectedCategory.Code;
                viewModel.feasibilityDetails.AcceptedCategory = viewModel.SelectedCategory;
                ReqCategory.IsVisible = false;
            }
            // Water sizes are reloaded on every index change, including -1, using whichever
            // category code `feasibilityDetails` currently holds.
            await viewModel.GetCategoryWiseAllWaterSizes(viewModel.feasibilityDetails.AcceptedCategoryCode);
        }

        void Picker_PipeSizeWater_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((sender as Picker).SelectedIndex != -1)
            {
                viewModel.feasibilityDetails.AcceptedWaterSizeCode = viewModel.SelectedPipeSizeWater.Code;
                viewModel.feasibilityDetails.AcceptedWaterSize = viewModel.SelectedPipeSizeWater;
                ReqPipeSizeWater.IsVisible = false;
            }
        }

        void Picker_PipeSizeSewerage_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((sender as Picker).SelectedIndex != -1)
            {
                viewModel.feasibilityDetails.AcceptedSewerageSizeCode = viewModel.SelectedPipeSizeSewerage.Code;
                viewModel.feasibilityDetails.AcceptedSewerageSize = viewModel.SelectedPipeSizeSewerage;
                ReqPipeSizeSewerage.IsVisible = false;
            }
        }

        void Picker_MainWaterSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // No `SelectedIndex` check is made here, so the handler relies on
            // `SelectedWaterMainSize` being set whenever it fires.
            viewModel.feasibilityDetails.WaterMainSizeCode = viewModel.SelectedWaterMainSize.Code;
            viewModel.feasibilityDetails.WaterMainSize = viewModel.SelectedWaterMainSize;
        }

        void Picker_MainSewerageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            viewModel.feasibilityDetails.SewerageMainSizeCode = viewModel.SelectedSewerageMainSize.Code;
            viewModel.feasibilityDetails.SewerageMainSize = viewModel.SelectedSewerageMainSize;
        }

        void Picker_PipeTypeWater_SelectedIndexChanged(object sender, EventArgs e)
        {
            viewModel.feasibilityDetails.WSPipeTypeCode = viewModel.SelectedPipeTypeWater.Code;
            viewModel.feasibilityDetails.WSPipeTypeId = viewModel.SelectedPipeTypeWater;
        }



        void Picker_PipeTypeSewerage_SelectedIndexChanged(object sender, EventArgs e)
        {
            viewModel.feasibilityDetails.SSPipeTypeCode = viewModel.SelectedPipeTypeSewerage.Code;
            viewModel.feasibilityDetails.SSPipeTypeId = viewModel.SelectedPipeTypeSewerage;
        }



        /// <summary>
        /// Every check runs, so all missing fields on the first step are flagged at once. For
        /// example, a set scheme with both plot areas at 0 shows two markers, and the form stays on
        /// tab1.
        /// </summary>
        async void NextButton_Clicked(object sender, EventArgs e)
        {
            bool res = true;

            if (string.IsNullOrEmpty(viewModel.feasibilityDetails.SchemaCode))
            {
                res = false;
                ReqScheme.IsVisible = true;
            }

            // A decimal comparison with `0.00M` matches any zero value, such as 0 or 0.0, so zero
            // counts as not entered.
            if (viewModel.feasibilityDetails.AcceptedPlotAreaInSqMtrs == 0.00M)
            {
                res = false;
                ReqPlotAreaInSqMtrs.IsVisible = true;
            }

            if (viewModel.feasibilityDetails.AcceptedPlotAreaInYards == 0.00M)
            {
                res = false;
                ReqPlotAreaInYards.IsVisible = true;
            }

            if (string.IsNullOrEmpty(viewModel.feasibilityDetails.AcceptedCategoryCode))
            {
                res = false;
                ReqCategory.IsVisible = true;
            }

            if (viewModel.feasibilityDetails.AcceptedTotalPlinthArea == 0)
            {
                res = false;
                ReqTotalPlinthArea.IsVisible = true;
            }

            if (string.IsNullOrEmpty(viewModel.feasibilityDetails.AcceptedWaterSizeCode))
            {
                res = false;
                ReqPipeSizeWater.IsVisible = true;
            }

            if (string.IsNullOrEmpty(viewModel.feasibilityDetails.AcceptedSewerageSizeCode))
            {
                res = false;
                ReqPipeSizeSewerage.IsVisible = true;
            }

            if (res)
            {
                // Exactly one of the three panels is made visible.
                tab1.IsVisible = false;
                tab2.IsVisible = true;
                tab3.IsVisible = false;
            }
        }

        void Picker_ConnectionBefore2006_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            if (selectedIndex != -1)
            {
                string selectedItem = picker.Items[selectedIndex];
                // The Specified flag records that the value was actually chosen, separately from
                // the value itself.
                viewModel.feasibilityDetails.IsConstructionBefore2006 = viewModel.YesorNoList[selectedItem];
                ReqConnectionBefore2006.IsVisible = false;
                viewModel.feasibilityDetails.IsConstructionBefore2006Specified = true;
            }
            else
            {
                viewModel.feasibilityDetails.IsConstructionBefore2006Specified = false;
            }
        }

        void Picker_ImprovementRequired_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            if (selectedIndex != -1)
            {
                string selectedItem = picker.Items[selectedIndex];
                viewModel.feasibilityDetails.IsImprovementRequired = viewModel.YesorNoList[selectedItem];
                ReqImprovementRequired.IsVisible = false;
                viewModel.feasibilityDetails.IsImprovementRequiredSpecified = true;
            }
            else
            {
                viewModel.feasibilityDetails.IsImprovementRequiredSpecified = false;
            }

            // The extra improvement section is shown only when the stored value is 1. This also
            // runs when the index is -1, using whatever value was stored before.
            if (viewModel.feasibilityDetails.IsImprovementRequired == 1)
                ImprovementRequired.IsVisible = true;
            else
                ImprovementRequired.IsVisible = false;

        }

        void btnBack1_Clicked(object sender, EventArgs e)
        {
            tab1.IsVisible = true;
            tab2.IsVisible = false;
            tab3.IsVisible = false;
        }

        void btnNext2_Clicked(object sender, EventArgs e)
        {
            bool res = true;
            // A value of 0 counts as not chosen. Any Yes/No entry that maps to 0 would therefore
            // still fail this step.
            if (viewModel.feasibilityDetails.IsConstructionBefore2006 == 0)
            {
                res = false;
                ReqConnectionBefore2006.IsVisible = true;
            }
            if (viewModel.feasibilityDetails.IsImprovementRequired == 0)
            {
                res = false;
                ReqImprovementRequired.IsVisible = true;
            }
            // The road length must be nonzero before the third step can be shown.
            if (viewModel.feasibilityDetails.TotalRoadLengthToBeCut == 0.00M)
            {
                res = false;
                ReqTotalRoadLengthToBeCut.IsVisible = true;
            }

            if (res)
            {
                tab1.IsVisible = false;
                tab2.IsVisible = false;
                tab3.IsVisible = true;
            }
        }

        async void SectionCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (viewModel.feasibilityDetails.SectionCode.Length == 0)
            {
            }
        }

        void Picker_Docket_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((sender as Picker).SelectedIndex != -1)
            {
                // Like the other lookup pickers, this stores both the selected item's Code and the
                // item itself.
                viewModel.feasibilityDetails.DocketCode = viewModel.SelectedDocket.Code;
                viewModel.feasibilityDetails.Docket = viewModel.SelectedDocket;
                ReqDocketCode.IsVisible = false;
            }
        }

        void Picker_TarrifCategories_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((sender as Picker).SelectedIndex != -1)
            {
                viewModel.feasibilityDetails.TariffCategoryCode = viewModel.SelectedRBSTariffCategory.Code;
                viewModel.feasibilityDetails.TariffCategory = viewModel.SelectedRBSTariffCategory;
                ReqTarrifCategories.IsVisible = false;
            }
        }

        void Picker_ConnectionComesUnder_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            if (selectedIndex != -1)
            {
                string selectedItem = picker.Items[selectedIndex];

                // The choice is compared with the exact text "GHMC". That choice hides the MID
                // charges section and resets its code, its Specified flag and `SelectedMIDCharges`
                // to an empty item. Any other choice shows the section.
                if (selectedItem.Equals("GHMC"))
                {
                    MIDCharges_stackLayout.IsVisible = false;
                    viewModel.feasibilityDetails.MIDChargesApplAreaCodeSpecified = false;
                    viewModel.feasibilityDetails.MIDChargesApplAreaCode = 0;
                    viewModel.SelectedMIDCharges = new MIDChargesApplicableArea();

                }
                else
                {
                    MIDCharges_stackLayout.IsVisible = true;
                }

                // `GHMCStatus` maps the chosen text to the value stored in
                // `IsConnectionOutsideGHMC`.
                viewModel.feasibilityDetails.IsConnectionOutsideGHMC = viewModel.GHMCStatus[selectedItem];
                viewModel.feasibilityDetails.IsConnectionOutsideGHMCSpecified = true;
                ReqConnectionComesUnder.IsVisible = false;
            }
            else
            {
                viewModel.feasibilityDetails.IsConnectionOutsideGHMCSpecified = false;
            }
        }

        void Picker_MIDCharges_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((sender as Picker).SelectedIndex != -1)
            {
                viewModel.feasibilityDetails.MIDChargesApplArea = viewModel.SelectedMIDCharges;
                // An empty Code becomes 0. Otherwise `Convert.ToInt32` parses the code and throws
                // `FormatException` on non-numeric text.
                viewModel.feasibilityDetails.MIDChargesApplAreaCode = string.IsNullOrEmpty(viewModel.SelectedMIDCharges.Code) ? 0 : Convert.ToInt32(viewModel.SelectedMIDCharges.Code);
                viewModel.feasibilityDetails.MIDChargesApplAreaCodeSpecified = true;
            }
            else
            {
                viewModel.feasibilityDetails.MIDChargesApplAreaCodeSpecified = false;
            }
        }

        void Picker_RBSSewTarrif_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((sender as Picker).SelectedIndex != -1)
            {
                ReqTarrifCategories.IsVisible = false;
                viewModel.feasibilityDetails.SewTariffCategoryCode = viewModel.SelectedRBSSewerageTariffCategories.Code;
                viewModel.feasibilityDetails.SewTariffCategory = viewModel.SelectedRBSSewerageTariffCategories;
            }
        }

        void Picker_FeasibilityStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            if (selectedIndex != -1)
            {
                string selectedItem = picker.Items[selectedIndex];
                // `RequestStatus` maps the picker text to the approval status value. The Specified
                // flag marks that a status was chosen.
                viewModel.feasibilityDetails.ApprovalStatus = viewModel.RequestStatus[selectedItem];
                ReqFeasibilityStatus.IsVisible = false;
                viewModel.feasibilityDetails.ApprovalStatusSpecified = true;
            }
            else
            {
                viewModel.feasibilityDetails.ApprovalStatusSpecified = false;
            }
        }

        void btnBack2_Clicked(object sender, EventArgs e)
        {
            tab1.IsVisible = false;
            tab2.IsVisible = true;
            tab3.IsVisible = false;
        }

        async void btnPreview_Clicked(object sender, EventArgs e)
        {
            // The preview page receives the view model's `feasibilityDetails` object.
            await Navigation.PushAsync(new PreviewFeasibilityDetails(viewModel.feasibilityDetails));
        }

        protected async override void OnAppearing()
        {
            // With no connection, the method returns before `base.OnAppearing` and before any
            // loading.
            if (!CrossConnectivity.Current.IsConnected)
            {
                viewModel.NoInternet();
                return;
            }

            // A stored `mobileNumber` key is what counts as logged in. Without it, the Login page
            // is pushed.
            if (Application.Current.Properties.Count == 0 || !Application.Current.Properties.ContainsKey("mobileNumber"))
            {
                await Navigation.PushAsync(new Login());
                return;
            }

            base.OnAppearing();

            // The file number is read again from stored properties. Loading continues only if a
            // feasibility header exists for it.
            if (!(await viewModel.IsFeasibilityHeaderExistWithFileNumber(JsonConvert.DeserializeObject<string>(Xamarin.Forms.Application.Current.Properties["fileNumber"] as string))))
            {
                // When no header exists, a message is shown and its callback pushes
                // `CategoryorFileStatusPage`. The method then returns without loading items.
                await ShowMessage("Please contact administrator, there is some issue with this file!", "Feasibility", "Ok", async () =>
                {
                    await Navigation.PushAsync(new CategoryorFileStatusPage());
                });
                return;
            }

            // Loading items is what fills `categories`, and that fills the pickers and fires the
            // prefill handler attached in the constructor.
            viewModel.LoadItemsCommand.Execute(null);
        }

        // method to prefill fields in first level
        public async void GetFieldsToPopulateInFirstLevel()
        {
            viewModel.DefaultFields = new PendingFiles();
            // The empty `PendingFiles` assigned just before is replaced by the awaited defaults
            // for the current file number.
            viewModel.DefaultFields = await viewModel.GetFieldsToPopulateInFirstLevel(viewModel.FileNumber);
            // Each Specified flag is set only when the prefilled value is nonzero. A zero leaves
            // the flag as it was, and the Next check still flags that field.
            viewModel.feasibilityDetails.AcceptedPlotAreaInSqMtrs = Convert.ToDecimal(viewModel.DefaultFields.PlotAreaSqMtrs);
            if (viewModel.feasibilityDetails.AcceptedPlotAreaInSqMtrs != 0)
            {
                viewModel.feasibilityDetails.AcceptedPlotAreaInSqMtrsSpecified = true;
            }
            // An empty `PlotArea` string becomes 0 instead of being passed to `Convert.ToDecimal`.
            viewModel.feasibilityDetails.AcceptedPlotAreaInYards = string.IsNullOrEmpty(viewModel.DefaultFields.PlotArea) ? 0 : Convert.ToDecimal(viewModel.DefaultFields.PlotArea);
            if (viewModel.feasibilityDetails.AcceptedPlotAreaInYards != 0)
            {
                viewModel.feasibilityDetails.AcceptedPlotAreaInYardsSpecified = true;
            }
            viewModel.feasibilityDetails.AcceptedTotalPlinthArea = Convert.ToDecimal(viewModel.DefaultFields.TotalPlinthArea);
            if (viewModel.feasibilityDetails.AcceptedTotalPlinthArea != 0)
            {
                viewModel.feasibilityDetails.AcceptedTotalPlinthAreaSpecified = true;
            }


            if (!string.IsNullOrEmpty(viewModel.DefaultFields.CategoryType))
            {
                // The category is matched by description. `item` is used for its code, and
                // `FindIndex` gives the picker position. For categories [A, B] with `CategoryType`
                // "B", the index is 1 and the code is B's. With no match, the index is -1 and the
                // code is null.
                var item = viewModel.categories.
                FirstOrDefault(x => x.Description == viewModel.DefaultFields.CategoryType);
                int selectCategory = Array.FindIndex(viewModel.categories.ToArray(), row => row.Description == viewModel.DefaultFields.CategoryType);
                // Setting `SelectedIndex` raises the category handler, which stores the category
                // and starts its own water size load.
                Picker_Category.SelectedIndex = selectCategory;
                // This load is awaited, so the pipe size lists hold the category's sizes before
                // the indexes below are looked up.
                await viewModel.GetCategoryWiseAllWaterSizes(item?.Code);

                // The pipe sizes are matched by description against the reloaded lists. A size
                // that is not found gives index -1, which leaves that picker with no selection.
                int selectWaterPipeSize = Array.FindIndex(viewModel.pipeSizeWater.ToArray(), row => row.Description == viewModel.DefaultFields.WaterPipeSize);
                Picker_PipeSizeWater.SelectedIndex = selectWaterPipeSize;
               
                int selectSewrageSize = Array.FindIndex(viewModel.pipeSizesSewerage.ToArray(), row => row.Description == viewModel.DefaultFields.SeweragePipeSize);
                Picker_PipeSizeSewerage.SelectedIndex = selectSewrageSize;
            }


        }

    }
}
