/*
 * Loads the road-cutting charges of the current file from the offline store into RoadCuttingList
 * and an identical RoadCuttingListDuplicate, answering "success" or "error".
 */
using System;
using System.Collections.Generic;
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
	public class RoadCuttingListViewModel : BaseViewModel
	{
		public ObservableRangeCollection<ConnectionFeasibilityRoadCuttingCharges> RoadCuttingList
		{
			get;
			set;
		}

		public ObservableRangeCollection<ConnectionFeasibilityRoadCuttingCharges> RoadCuttingListDuplicate
		{
			get;
			set;
		}

		public Command LoadItemsCommand
		{
			get;
			set;
		}

		public RoadCuttingListViewModel(IUserDialogs dialogs) : base(dialogs)
		{
			Title = "Road Cutting Details";
			RoadCuttingList = new ObservableRangeCollection<ConnectionFeasibilityRoadCuttingCharges>();
			RoadCuttingListDuplicate = new ObservableRangeCollection<ConnectionFeasibilityRoadCuttingCharges>();

			LoadItemsCommand = new Command(async () =>
			{
				await GetRoadCuttingChargesList();
			});
		}

		public async Task<string> GetRoadCuttingChargesList()
		{
			string response = string.Empty;
			ShowLoading();
			try
			{
				// Read inside the try, unlike in the documents and pending-file lists, so a
				// missing fileNumber key or bad JSON ends as "error" with the message shown, not
				// as an exception.
				var fileNumber = JsonConvert.DeserializeObject<string>(Application.Current.Properties["fileNumber"].ToString());
				List<ConnectionFeasibilityRoadCuttingCharges> roadCuttings = await OfflineDataStore.GetRoadCuttingChargesList(fileNumber);
				// Both lists get the same items; when anything fails, neither is touched.
				RoadCuttingListDuplicate.ReplaceRange(roadCuttings);
				RoadCuttingList.ReplaceRange(roadCuttings);
				response = "success";
			}
			catch (Exception ex)
			{
				response = "error";
				ShowError(ex.Message);
			}
			finally { HideLoading(); }
			return response;
		}
	}
}
