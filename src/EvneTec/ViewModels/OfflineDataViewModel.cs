/*
 * Builds one list of everything waiting in the local database, road cuttings first and then
 * feasibility images, each reduced to its GuId, file number and data type. A chosen item is sent
 * again by looking its GuId up in the table its data type names. Both methods return a status
 * string instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using EvneTec.Helpers;
using EvneTec.Models;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace EvneTec.ViewModels
{
	[Preserve(AllMembers = true)]
	public class OfflineDataViewModel : BaseViewModel
	{
		public ObservableRangeCollection<OfflineData> OfflineDataList
		{
			get;
			set;
		}

		public Command LoadItemsCommand
		{
			get;
			set;
		}

		public OfflineDataViewModel(IUserDialogs dialogs) : base(dialogs)
		{
			Title = "Offline Files";
			OfflineDataList = new ObservableRangeCollection<OfflineData>();

			LoadItemsCommand = new Command(async () =>
			{
				await GetOfflineData();
			});
		}

		public async Task<string> GetOfflineData()
		{
			string response = string.Empty;
			ShowLoading();
			try
			{
				List<OfflineData> offlineData = new List<OfflineData>();
				foreach (RoadCutting roadCutting in await App.Database.GetRoadCuttingListAsync())
				{
					offlineData.Add(new OfflineData() { Id = roadCutting.GuId, FileNumber = roadCutting.FileNo, DataType = roadCutting.DataType });
				}
				foreach (FeasibilityImageDetail image in await App.Database.GetFeasibilityImgListAsync())
				{
					offlineData.Add(new OfflineData() { Id = image.GuId, FileNumber = image.FileNumber, DataType = image.DataType });
				}
				OfflineDataList.ReplaceRange(offlineData);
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

		// sends a kept item again; once the API has it, it leaves the DB and its photo the device
		public async Task<string> SendOfflineData(OfflineData offlineData)
		{
			string response = string.Empty;
			ShowLoading();
			try
			{
				// Any DataType other than the RoadCutting name is treated as an image, so a row of
				// a new kind would be uploaded as one.
				if (offlineData.DataType == ActivityDataTypes.RoadCutting.ToString())
				{
					RoadCutting roadCutting = await App.Database.GetRoadCuttingAsync(offlineData.Id);
					response = await DataStore.SaveRoadCuttingCharge(roadCutting);
					if (IsSent(response))
					{
						// The row goes before the file. If deleting the file throws, the catch
						// turns the reply into an empty string although the API already has the
						// item and the row is gone.
						await App.Database.DeleteRoadCuttingAsync(roadCutting);
						DeleteFromDevice(roadCutting.ImagePath);
					}
				}
				else
				{
					FeasibilityImageDetail image = await App.Database.GetFeasibilityImgAsync(offlineData.Id);
					response = await DataStore.UploadImage(image);
					if (IsSent(response))
					{
						await App.Database.DeleteFeasibilityImgAsync(image);
						DeleteFromDevice(image.ImagePath);
					}
				}
			}
			catch (Exception)
			{
				// the API cannot be reached: an empty answer, the item stays on the phone
				response = string.Empty;
			}
			finally { HideLoading(); }
			return response;
		}

		/// <summary>
		/// Case-insensitive substring test: "Saved Successfully" or "Already exists" count as sent,
		/// while null, an empty reply or any other reply does not.
		/// </summary>
		bool IsSent(string response)
		{
			return !string.IsNullOrEmpty(response) && (response.ToLower().Contains("successfully") || response.ToLower().Contains("already"));
		}
	}
}
