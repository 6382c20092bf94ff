/*
 * Holds a fresh RoadCutting for the form and posts a given one to DataStore.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using EvneTec.Models;
using Xamarin.Forms.Internals;

namespace EvneTec.ViewModels
{
	[Preserve(AllMembers = true)]
	public class RoadCuttingViewModel : BaseViewModel
	{
		public RoadCutting RoadCutting
		{
			get;
			set;
		}

		public RoadCuttingViewModel(IUserDialogs dialogs) : base(dialogs)
		{
			Title = "Road Cutting";
			RoadCutting = new RoadCutting();
		}

		/// <summary>
		/// Sends its argument, not the RoadCutting property. An empty reply means it was not sent,
		/// and no error dialog appears.
		/// </summary>
		public async Task<string> SaveRoadCuttingCharge(RoadCutting roadCutting)
		{
			string response = string.Empty;
			ShowLoading();
			try
			{
				response = await DataStore.SaveRoadCuttingCharge(roadCutting);
			}
			catch (Exception)
			{
				// the API cannot be reached: an empty answer, the page keeps the road cutting offline
				response = string.Empty;
			}
			finally { HideLoading(); }
			return response;
		}
	}
}
