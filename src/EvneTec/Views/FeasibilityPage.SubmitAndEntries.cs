/*
 * Checks, completes and submits the feasibility record held by viewModel.feasibilityDetails, and
 * keeps each numeric field's paired Specified flag in step with its value as the user types. On
 * submit, the handler confirms that a header exists for the file number in
 * Application.Current.Properties. It then runs the required-field checks, copies the approver
 * details from the stored section record, calls viewModel.Submit and judges the reply by its text.
 * On success it removes the per-file road keys, saves the properties and opens the next page. The
 * entry handlers treat zero as "not entered", and the two plot-area handlers convert between yards
 * and square metres with the factor 1.196.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Geolocator;
using EvneTec.Models;
using EvneTec.ViewModels;
using Newtonsoft.Json;
using XLabs.Platform.Services;
using XLabs.Ioc;
using Plugin.ImageResizer;
using EvneTec.Services;
using XLabs.Platform.Device;
using System.Xml.Serialization;
using System.Net.Http;
using EvneTec;


namespace EvneTec.Views
{
    public partial class FeasibilityPage : ContentPage
    {
        
        /// <summary>
        /// The file number is read from the "fileNumber" property and decoded with JsonConvert, so
        /// that property must hold a JSON string such as "\"F12\"", not the bare text.
        /// </summary>
        private async void btnSubmit_Clicked(object sender, EventArgs e)
        {
            bool isFeasibilityHeaderExist = await viewModel.IsFeasibilityHeaderExistWithFileNumber(JsonConvert.DeserializeObject<string>(Xamarin.Forms.Application.Current.Properties["fileNumber"].ToString()));

            if (!isFeasibilityHeaderExist)
            {
                // The lambda's return only leaves the callback; the return after the await is what
                // stops the handler when no header exists.
                await ShowMessage("Please contact administrator, there is some issue with this file!", "Feasibility", "Ok", async () =>
                {
                    return;
                });
                return;
            }
            else
            {
                // Every check runs instead of returning at the first failure, so all missing-field
                // labels show together; this method makes labels visible but never hides them
                // again.
                bool isValidated = true;             

                if(string.IsNullOrEmpty(viewModel.feasibilityDetails.DocketCode))
                {
                    isValidated = false;
                    ReqDocketCode.IsVisible = true;
                }

                if (string.IsNullOrEmpty(viewModel.feasibilityDetails.TariffCategoryCode))
                {
                    isValidated = false;
                    ReqTarrifCategories.IsVisible = true;
                }
                

                // Zero counts as "not chosen" here and in the approval-status check below, so any
                // nonzero value passes and 0 shows the required label.
                if (viewModel.feasibilityDetails.IsConnectionOutsideGHMC == 0)
                {
                    isValidated = false;
                    ReqConnectionComesUnder.IsVisible = true;
                }

                if (viewModel.feasibilityDetails.ApprovalStatus == 0)
                {
                    isValidated = false;
                    ReqFeasibilityStatus.IsVisible = true;
                }
               

                if (!isValidated)
                {
                    return;
                }

                // The forwarding flag and its Specified companion are set on every submit that
                // passes validation, before the record is sent.
                viewModel.feasibilityDetails.IsForwardToDGM = 1;
                viewModel.feasibilityDetails.IsForwardToDGMSpecified = true;

                // The file number is read again from the same property and copied onto the record,
                // so the submitted record carries the number the header check used.
                viewModel.feasibilityDetails.FileNumber = JsonConvert.DeserializeObject<string>(Xamarin.Forms.Application.Current.Properties["fileNumber"].ToString());


                //sectionDetails

                Section fileSection = JsonConvert.DeserializeObject<Section>(Xamarin.Forms.Application.Current.Properties["sectionDetails"].ToString());

                // The approver id and name come from the stored "sectionDetails" JSON, while the
                // designation is always the fixed text "MANAGER(E)".
                viewModel.feasibilityDetails.ApproveEmpId = fileSection.EmpIdField;
                viewModel.feasibilityDetails.ApprovedBy = fileSection.ManagerNameField;
                viewModel.feasibilityDetails.ApproveDesignation = "MANAGER(E)";


                // Submit returns a message string, and the code below chooses its path from that
                // text alone: null or empty, containing "successfully", or anything else.
                var resp = await viewModel.Submit(viewModel.feasibilityDetails);

                if (!string.IsNullOrEmpty(resp))
                {
                    // String.Contains is an ordinal, case-sensitive match here, so "Successfully"
                    // with a capital S would fall through to the plain-message branch.
                    if (resp.Contains("successfully"))
                    {
                       // The callback runs only after the user closes the alert, so the keys are
                       // cleared and navigation happens after the success message is acknowledged.
                       await ShowMessage(resp, "Feasibility", "Ok", async () =>
                        {
                            //essential steps after the feasibility is done....

                            string fileNo = JsonConvert.DeserializeObject<string>(Xamarin.Forms.Application.Current.Properties["fileNumber"].ToString());

                            // Each key is a prefix plus the file number, for example
                            // "ccroadLength_F12", so only this file's road lengths and charges are
                            // removed; other files' keys stay.
                            if (Application.Current.Properties.ContainsKey("ccroadLength_" + fileNo))
                            {
                                Application.Current.Properties.Remove("ccroadLength_" + fileNo);
                            }

                            if (Application.Current.Properties.ContainsKey("orroadLength_" + fileNo))
                            {
                                Application.Current.Properties.Remove("orroadLength_" + fileNo);
                            }

                            if (Application.Current.Properties.ContainsKey("btroadLength_" + fileNo))
                            {
                                Application.Current.Properties.Remove("btroadLength_" + fileNo);
                            }

                            if (Application.Current.Properties.ContainsKey("roadCharges_" + fileNo))
                            {
                                Application.Current.Properties.Remove("roadCharges_" + fileNo);
                            }

                           

                            // Saving after the removals keeps the cleared keys from coming back on
                            // the next load of the stored properties.
                            await Xamarin.Forms.Application.Current.SavePropertiesAsync();

                            // The next page is pushed on top of this one, so this page stays on
                            // the navigation stack.
                            await Navigation.PushAsync(new CategoryorFileStatusPage());
                            
                        });


                    }
                    else
                    {
                        // Any other non-empty reply is shown word for word, and the page stays
                        // open with its values for another try.
                        await ShowMessage(resp, "Feasibility", "Ok", async () =>
                        {

                        });

                    }
                }
                else
                {
                    // A null or empty reply falls here and shows a fixed message instead.
                    await ShowMessage("something went wrong, please check the inputs and try again!", "Feasibility", "Ok", async () =>
                    {

                    });
                }
            }

        }

        /// <summary>
        /// Shows the alert, waits for it to close, then calls the callback if it is not null.
        /// Because the parameter is an Action, an async lambda passed in becomes async void: it
        /// runs up to its first await and is not awaited here.
        /// </summary>
        public async Task ShowMessage(string message,
            string title,
            string buttonText,
            Action afterHideCallback)
        {
            await DisplayAlert(title,
                message,
                buttonText);

            if (afterHideCallback != null)
                afterHideCallback();
        }

        /// <summary>
        /// Reads the model rather than e.NewTextValue, so the flag follows whatever the bound
        /// property holds when the event fires; 0 clears the flag and any other value sets it.
        /// </summary>
        private void txtWaterRequirement_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(viewModel.feasibilityDetails.AcceptedWaterRequirement == 0)
            {                
                viewModel.feasibilityDetails.AcceptedWaterRequirementSpecified = false;               
            }
            else
            {
                viewModel.feasibilityDetails.AcceptedWaterRequirementSpecified = true;
            }
        }

        /// <summary>
        /// A zero yard value clears both area fields and both flags. Otherwise square metres are
        /// derived as yards / 1.196, so 119.6 yards gives 100, and only the yards flag is set true.
        /// </summary>
        private void txtPlotAreainYards_Unfocused(object sender, TextChangedEventArgs e)
        {
            if (viewModel.feasibilityDetails.AcceptedPlotAreaInYards == 0)
            {
                viewModel.feasibilityDetails.AcceptedPlotAreaInSqMtrs = 0;
                viewModel.feasibilityDetails.AcceptedPlotAreaInSqMtrsSpecified = false;
                viewModel.feasibilityDetails.AcceptedPlotAreaInYards = 0;
                viewModel.feasibilityDetails.AcceptedPlotAreaInYardsSpecified = false;
            }
            else
            {
                // The value passes through double, so the decimal result can carry small
                // floating-point rounding.
                double conv = Convert.ToDouble(viewModel.feasibilityDetails.AcceptedPlotAreaInYards) / 1.196;
                viewModel.feasibilityDetails.AcceptedPlotAreaInSqMtrs = Convert.ToDecimal(conv);
                viewModel.feasibilityDetails.AcceptedPlotAreaInYardsSpecified = true;
                ReqPlotAreaInYards.IsVisible = false;
            }
           
        }

        /// <summary>
        /// The reverse of the yards handler: 100 square metres × 1.196 gives 119.6 yards, and a
        /// zero clears the yards value and both flags.
        /// </summary>
        private void txtPlotAreainMtrs_Unfocused(object sender, TextChangedEventArgs e)
        {
            if (viewModel.feasibilityDetails.AcceptedPlotAreaInSqMtrs == 0)
            {
                viewModel.feasibilityDetails.AcceptedPlotAreaInSqMtrsSpecified = false;
                viewModel.feasibilityDetails.AcceptedPlotAreaInYards = 0;
                viewModel.feasibilityDetails.AcceptedPlotAreaInYardsSpecified = false;
            }
            else
            {
                double conv = Convert.ToDouble(viewModel.feasibilityDetails.AcceptedPlotAreaInSqMtrs) * 1.196;
                viewModel.feasibilityDetails.AcceptedPlotAreaInYards = Convert.ToDecimal(conv);
                viewModel.feasibilityDetails.AcceptedPlotAreaInSqMtrsSpecified = true;
                ReqPlotAreaInSqMtrs.IsVisible = false;
            }
           
        }

        /// <summary>
        /// Besides setting the flag, a nonzero plinth area hides its required label; a zero does
        /// not show the label again.
        /// </summary>
        private void txtPlintArea_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (viewModel.feasibilityDetails.AcceptedTotalPlinthArea == 0)
            {
                viewModel.feasibilityDetails.AcceptedTotalPlinthAreaSpecified = false;
            }
            else
            {
                viewModel.feasibilityDetails.AcceptedTotalPlinthAreaSpecified = true;
                ReqTotalPlinthArea.IsVisible = false;
            }
        }

        private void txtNoOfFlats_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (viewModel.feasibilityDetails.AcceptedNoOfFlats == 0)
            {
                viewModel.feasibilityDetails.AcceptedNoOfFlatsSpecified = false;
            }
            else
            {
                viewModel.feasibilityDetails.AcceptedNoOfFlatsSpecified = true;
            }
        }

        /// <summary>
        /// Despite the handler's name, it updates the floors field and its flag.
        /// </summary>
        private void txtNoOfFlatsInclGround_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (viewModel.feasibilityDetails.AcceptedNoOfFloors == 0)
            {
                viewModel.feasibilityDetails.AcceptedNoOfFloorsSpecified = false;
            }
            else
            {
                viewModel.feasibilityDetails.AcceptedNoOfFloorsSpecified = true;
            }
        }

        /// <summary>
        /// Each numbered Entry_TextChanged handler follows the same pattern for one field: this one
        /// for CCRoad, then BTRoad, OrdinaryRoad, water and sewerage sizes and lengths, the two
        /// costs, and rooms or beds.
        /// </summary>
        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (viewModel.feasibilityDetails.CCRoad == 0)
            {
                viewModel.feasibilityDetails.CCRoadSpecified = false;
            }
            else
            {
                viewModel.feasibilityDetails.CCRoadSpecified = true;
            }
        }

        private void Entry_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            if (viewModel.feasibilityDetails.BTRoad == 0)
            {
                viewModel.feasibilityDetails.BTRoadSpecified = false;
            }
            else
            {
                viewModel.feasibilityDetails.BTRoadSpecified = true;
            }
        }

        private void Entry_TextChanged_2(object sender, TextChangedEventArgs e)
        {
            if (viewModel.feasibilityDetails.OrdinaryRoad == 0)
            {
                viewModel.feasibilityDetails.OrdinaryRoadSpecified = false;
            }
            else
            {
                viewModel.feasibilityDetails.OrdinaryRoadSpecified = true;
            }
        }

        /// <summary>
        /// WaterSize follows the same rule: 0 marks it unset and any other value marks it set.
        /// </summary>
        private void Entry_TextChanged_3(object sender, TextChangedEventArgs e)
        {
            if(viewModel.feasibilityDetails.WaterSize == 0)
            {
                viewModel.feasibilityDetails.WaterSizeSpecified = false;
            }
            else
            {
                viewModel.feasibilityDetails.WaterSizeSpecified = true;
            }
        }

        private void Entry_TextChanged_4(object sender, TextChangedEventArgs e)
        {
            if (viewModel.feasibilityDetails.SewerageSize == 0)
            {
                viewModel.feasibilityDetails.SewerageSizeSpecified = false;
            }
            else
            {
                viewModel.feasibilityDetails.SewerageSizeSpecified = true;
            }
        }

        private void Entry_TextChanged_5(object sender, TextChangedEventArgs e)
        {
            if(viewModel.feasibilityDetails.WaterLength == 0)
            {
                viewModel.feasibilityDetails.WaterLengthSpecified = false;
            }
            else
            {
                viewModel.feasibilityDetails.WaterLengthSpecified = true;
            }
        }

        private void Entry_TextChanged_6(object sender, TextChangedEventArgs e)
        {
            if(viewModel.feasibilityDetails.SewerageLength == 0)
            {
                viewModel.feasibilityDetails.SewerageLengthSpecified = false;
            }
            else
            {
                viewModel.feasibilityDetails.SewerageLengthSpecified = true;
            }
        }

        /// <summary>
        /// Zero cost is treated as not entered, so a real cost of 0 cannot be marked as specified.
        /// </summary>
        private void Entry_TextChanged_7(object sender, TextChangedEventArgs e)
        {
            if (viewModel.feasibilityDetails.ApproximateWaterCost == 0)
            {
                viewModel.feasibilityDetails.ApproximateWaterCostSpecified = false;
            }
            else
            {
                viewModel.feasibilityDetails.ApproximateWaterCostSpecified = true;
            }
        }

        private void Entry_TextChanged_8(object sender, TextChangedEventArgs e)
        {
            if (viewModel.feasibilityDetails.ApproximateSewerageCost == 0)
            {
                viewModel.feasibilityDetails.ApproximateSewerageCostSpecified = false;
            }
            else
            {
                viewModel.feasibilityDetails.ApproximateSewerageCostSpecified = true;
            }
        }

        /// <summary>
        /// NoOfRoomsOrBeds is the last of the numbered handlers and uses the same zero rule.
        /// </summary>
        private void Entry_TextChanged_9(object sender, TextChangedEventArgs e)
        {
            if(viewModel.feasibilityDetails.NoOfRoomsOrBeds == 0)
            {
                viewModel.feasibilityDetails.NoOfRoomsOrBedsSpecified = false;
            }
            else
            {
                viewModel.feasibilityDetails.NoOfRoomsOrBedsSpecified = true;
            }
        }

        /// <summary>
        /// Only hides the required label when the total is nonzero; it sets no Specified flag and
        /// never shows the label again for zero.
        /// </summary>
        private void TotalRoadLengthToBeCut_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (viewModel.feasibilityDetails.TotalRoadLengthToBeCut != 0)
            {
                ReqTotalRoadLengthToBeCut.IsVisible = false;              
            }
            
        }
    }
}
