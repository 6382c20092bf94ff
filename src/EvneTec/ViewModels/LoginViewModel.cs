/*
 * Gets and resends OTPs for a mobile number through DataStore; a resend stores the code in Otp.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace EvneTec.ViewModels
{
	[Preserve(AllMembers = true)]
	public class LoginViewModel : BaseViewModel
	{
		public string Otp
		{
			get;
			set;
		}

		public Command LoadItemsCommand
		{
			get;
			set;
		}

		public LoginViewModel(IUserDialogs dialogs) : base(dialogs)
		{
			LoadItemsCommand = new Command(async (mobileNumber) =>
			{
				// The parameter is cast with as, so anything but a string sends a null number.
				await ResendOtp(mobileNumber as string);
			});
		}

		public async Task<string> GetOtp(string mobileNumber)
		{
			// There is no loading indicator and no catch here, so a failure reaches the caller.
			return await DataStore.GetOtp(mobileNumber);
		}

		public async Task ResendOtp(string mobileNumber)
		{
			ShowLoading();
			try
			{
				Otp = await DataStore.ResendOTP(mobileNumber);
			}
			catch (Exception ex)
			{
				ShowError(ex.Message);
			}
			finally { HideLoading(); }
		}
	}
}
