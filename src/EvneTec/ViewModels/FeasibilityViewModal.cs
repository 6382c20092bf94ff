/*
 * Backs the feasibility form with a list for each picker, the item chosen in each, and the calls
 * that read and submit a record. LoadItemsCommand fills most lists from DataStore once per page.
 * pipeSizeWater and tariffCategories depend on a category and are filled only by
 * GetCategoryWiseAllWaterSizes. Every method shows the loading indicator and reports a failure
 * through ShowError, then returns a fallback value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Acr.UserDialogs;
using EvneTec.Helpers;
using EvneTec.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace EvneTec.ViewModels
{
	[Preserve(AllMembers = true)]
	public class FeasibilityViewModal : BaseViewModel
	{
		/// <summary>
		/// Must be set before the load command runs, because the command copies it into
		/// feasibilityDetails; a null here gives a record with no file number.
		/// </summary>
		public string FileNumber
		{
			get;
			set;
		}

		public string CustomerName
		{
			get;
			set;
		}

		/// <summary>
		/// The load command writes FileNumber and SectionCode into this record. Submit takes its
		/// details as an argument rather than reading this property.
		/// </summary>
		public FeasibilityDetails feasibilityDetails
		{
			get;
			set;
		}

		public PendingFiles DefaultFields
		{
			get;
			set;
		}

		public ObservableRangeCollection<Schema> schemes
		{
			get;
			set;
		}

		public ObservableRangeCollection<ConnectionCategory> categories
		{
			get;
			set;
		}

		/// <summary>
		/// Empty until GetCategoryWiseAllWaterSizes runs for a category id; the load command leaves
		/// both this list and tariffCategories alone.
		/// </summary>
		public ObservableRangeCollection<WaterSize> pipeSizeWater
		{
			get;
			set;
		}

		public ObservableRangeCollection<SewerageSize> pipeSizesSewerage
		{
			get;
			set;
		}

		public ObservableRangeCollection<WaterSize> waterMainSizes
		{
			get;
			set;
		}

		public ObservableRangeCollection<WaterSize> sewerageMainSizes
		{
			get;
			set;
		}

		public ObservableRangeCollection<PipeType> pipeTypes
		{
			get;
			set;
		}

		public ObservableRangeCollection<Docket> dockets
		{
			get;
			set;
		}

		public ObservableRangeCollection<RBSTariffCategories> tariffCategories
		{
			get;
			set;
		}

		public ObservableRangeCollection<RBSSewerageTariffCategories> rbsSewerageTariffCategories
		{
			get;
			set;
		}

		public ObservableRangeCollection<MIDChargesApplicableArea> midCharges
		{
			get;
			set;
		}

		private Schema selectedScheme;
		public Schema SelectedScheme
		{
			get { return selectedScheme; }
			set { SetProperty(ref selectedScheme, value); }
		}

		private ConnectionCategory selectedCategory;
		public ConnectionCategory SelectedCategory
		{
			get { return selectedCategory; }
			set { SetProperty(ref selectedCategory, value); }
		}

		private WaterSize selectedPipeSizeWater;
		public WaterSize SelectedPipeSizeWater
		{
			get { return selectedPipeSizeWater; }
			set { SetProperty(ref selectedPipeSizeWater, value); }
		}

		private SewerageSize selectedPipeSizeSewerage;
		public SewerageSize SelectedPipeSizeSewerage
		{
			get { return selectedPipeSizeSewerage; }
			set { SetProperty(ref selectedPipeSizeSewerage, value); }
		}

		private WaterSize selectedWaterMainSize;
		public WaterSize SelectedWaterMainSize
		{
			get { return selectedWaterMainSize; }
			set { SetProperty(ref selectedWaterMainSize, value); }
		}

		private WaterSize selectedSewerageMainSize;
		public WaterSize SelectedSewerageMainSize
		{
			get { return selectedSewerageMainSize; }
			set { SetProperty(ref selectedSewerageMainSize, value); }
		}

		private PipeType selectedPipeTypeWater;
		public PipeType SelectedPipeTypeWater
		{
			get { return selectedPipeTypeWater; }
			set { SetProperty(ref selectedPipeTypeWater, value); }
		}

		private PipeType selectedPipeTypeSewerage;
		public PipeType SelectedPipeTypeSewerage
		{
			get { return selectedPipeTypeSewerage; }
			set { SetProperty(ref selectedPipeTypeSewerage, value); }
		}

		private Docket selectedDocket;
		public Docket SelectedDocket
		{
			get { return selectedDocket; }
			set { SetProperty(ref selectedDocket, value); }
		}

		private RBSTariffCategories selectedRBSTariffCategory;
		public RBSTariffCategories SelectedRBSTariffCategory
		{
			get { return selectedRBSTariffCategory; }
			set { SetProperty(ref selectedRBSTariffCategory, value); }
		}

		private RBSSewerageTariffCategories selectedRBSSewerageTariffCategories;
		public RBSSewerageTariffCategories SelectedRBSSewerageTariffCategories
		{
			get { return selectedRBSSewerageTariffCategories; }
			set { SetProperty(ref selectedRBSSewerageTariffCategories, value); }
		}

		private MIDChargesApplicableArea selectedMIDCharges;
		public MIDChargesApplicableArea SelectedMIDCharges
		{
			get { return selectedMIDCharges; }
			set { SetProperty(ref selectedMIDCharges, value); }
		}

		/// <summary>
		/// Maps each label to its stored code, e.g. "No" → 2. In GHMCStatus "GHMC" is 2 and
		/// "Outside GHMC" is 1, so a code says nothing about a label's place in the list.
		/// </summary>
		public Dictionary<string, int> YesorNoList
		{
			get;
			set;
		}

		public Dictionary<string, int> GHMCStatus
		{
			get;
			set;
		}

		public Dictionary<string, int> RequestStatus
		{
			get;
			set;
		}

		public Command LoadItemsCommand
		{
			get;
			set;
		}

		public FeasibilityViewModal(IUserDialogs dialogs) : base(dialogs)
		{
			feasibilityDetails = new FeasibilityDetails();
			DefaultFields = new PendingFiles();
			schemes = new ObservableRangeCollection<Schema>();
			categories = new ObservableRangeCollection<ConnectionCategory>();
			pipeSizeWater = new ObservableRangeCollection<WaterSize>();
			pipeSizesSewerage = new ObservableRangeCollection<SewerageSize>();
			waterMainSizes = new ObservableRangeCollection<WaterSize>();
			sewerageMainSizes = new ObservableRangeCollection<WaterSize>();
			pipeTypes = new ObservableRangeCollection<PipeType>();
			dockets = new ObservableRangeCollection<Docket>();
			tariffCategories = new ObservableRangeCollection<RBSTariffCategories>();
			rbsSewerageTariffCategories = new ObservableRangeCollection<RBSSewerageTariffCategories>();
			midCharges = new ObservableRangeCollection<MIDChargesApplicableArea>();
			YesorNoList = new Dictionary<string, int> { { "Yes", 1 }, { "No", 2 } };
			GHMCStatus = new Dictionary<string, int> { { "GHMC", 2 }, { "Outside GHMC", 1 } };
			RequestStatus = new Dictionary<string, int> { { "Feasible", 1 }, { "Not Feasible", 2 } };

			LoadItemsCommand = new Command(async () =>
			{
				// once per page: reloading a list clears its picker's selection (on coming back from the preview)
				if (categories.Count != 0)
					return;
				// Properties["sectionDetails"] must hold a serialized Section. It is read before
				// the try, so a missing key or bad JSON escapes the command instead of reaching
				// ShowError.
				var sectionDetails = JsonConvert.DeserializeObject<Section>(Application.Current.Properties["sectionDetails"].ToString());
				ShowLoading();
				try
				{
					feasibilityDetails.FileNumber = FileNumber;
					feasibilityDetails.SectionCode = sectionDetails.SectionCodeField;
					// The fetches run one after another. If any throws, the rest are skipped and
					// categories stays empty, so the guard above lets the next run load everything
					// again.
					schemes.ReplaceRange(await DataStore.GetSchemes());
					pipeSizesSewerage.ReplaceRange(await DataStore.GetAllSewerageSize());
					waterMainSizes.ReplaceRange(await DataStore.GetWaterMainSize());
					sewerageMainSizes.ReplaceRange(await DataStore.GetSewerageMainSize());
					pipeTypes.ReplaceRange(await DataStore.GetAllPipeTypes());
					// Dockets and MID charge areas are filtered by the section code; the other
					// lists are the same for every section.
					dockets.ReplaceRange(await DataStore.GetDocketListBySectionCode(sectionDetails.SectionCodeField));
					midCharges.ReplaceRange(await DataStore.GetMIDChargesApplicableArea(sectionDetails.SectionCodeField));
					rbsSewerageTariffCategories.ReplaceRange(await DataStore.GetAllRBSSewTariffCategories());
					// last: the page prefills its first step when the categories change
					categories.ReplaceRange(await DataStore.GetCategory());
				}
				catch (Exception ex)
				{
					ShowError(ex.Message);
				}
				finally { HideLoading(); }
			});
		}

		/// <summary>
		/// If the water-size fetch throws, neither list changes. If only the tariff fetch throws,
		/// the water sizes already belong to the new category while the tariffs are still the old
		/// category's.
		/// </summary>
		public async Task GetCategoryWiseAllWaterSizes(string categoryId)
		{
			ShowLoading();
			try
			{
				pipeSizeWater.ReplaceRange(await DataStore.GetCategoryWiseAllWaterSizes(categoryId));
				tariffCategories.ReplaceRange(await DataStore.GetRBSTariffCategories(categoryId));
			}
			catch (Exception ex)
			{
				ShowError(ex.Message);
			}
			finally { HideLoading(); }
		}

		/// <summary>
		/// Returns an empty PendingFiles when the lookup throws, and otherwise whatever the store
		/// returns, null included.
		/// </summary>
		public async Task<PendingFiles> GetFieldsToPopulateInFirstLevel(string fileNumber)
		{
			PendingFiles pendingFile = new PendingFiles();
			ShowLoading();
			try
			{
				pendingFile = await OfflineDataStore.GetFileDetailByFileNumber(fileNumber);
			}
			catch (Exception ex)
			{
				ShowError(ex.Message);
			}
			finally { HideLoading(); }
			return pendingFile;
		}

		/// <summary>
		/// Returns false both when no header exists and when the check throws; only the error
		/// dialog tells the two apart.
		/// </summary>
		public async Task<bool> IsFeasibilityHeaderExistWithFileNumber(string fileNumber)
		{
			bool isExist = false;
			ShowLoading();
			try
			{
				isExist = await DataStore.IsFeasibilityHeaderExistWithFileNumber(fileNumber);
			}
			catch (Exception ex)
			{
				ShowError(ex.Message);
			}
			finally { HideLoading(); }
			return isExist;
		}

		/// <summary>
		/// Returns the store's reply, or an empty string after showing the error. Unlike the upload
		/// and road-cutting view models, failures here are reported, not silent.
		/// </summary>
		public async Task<string> Submit(FeasibilityDetails details)
		{
			string response = string.Empty;
			ShowLoading();
			try
			{
				response = await DataStore.Submit(details);
			}
			catch (Exception ex)
			{
				ShowError(ex.Message);
			}
			finally { HideLoading(); }
			return response;
		}
	}
}
