/*
 * Login page code-behind that validates a mobile number, asks the view model for a one-time code,
 * then switches the page from the number step to a code-entry step. Confirming the code stores the
 * number in application properties and pushes the next page. One view model is created in the
 * constructor and shared by every handler. The confirm step reuses MobileNumber.Text, so it relies
 * on the number step having run first. Connectivity is checked on each appearance.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using EvneTec.ViewModels;
using Plugin.Connectivity;
using Xamarin.Forms;


namespace EvneTec.Views
{
    public partial class Login : ContentPage
    {
        LoginViewModel viewModel;
        public Login()
        {
            this.InitializeComponent();
         
            // The same instance serves as binding context and as the field the handlers call, so
            // bindings and code see the same state.
            BindingContext  = viewModel = new LoginViewModel(UserDialogs.Instance);
        }


        async void Next_Clicked(object sender, EventArgs e)
        {
            // Only exactly 10 characters pass: "98765" stops at the shorter-than-10 check, and an
            // 11-character entry stops at the longer-than-10 check.
            if (string.IsNullOrEmpty(MobileNumber.Text))
            {
                lblMobNumError.Text = "Please enter mobile number";
                lblMobNumError.IsVisible = true;
                return;
            }
            if(MobileNumber.Text.Length<10)
            {
                lblMobNumError.Text = "Please enter valid  mobile number";
                lblMobNumError.IsVisible = true;
                return;
            }
            if (MobileNumber.Text.Length > 10)
            {
                lblMobNumError.Text = "Mobile number should not exceed 10 digits";
                lblMobNumError.IsVisible = true;
                return;
            }
            lblMobNumError.IsVisible = false;

            try
            {
                // An empty or null result and the value "0000" are both treated as failures below,
                // each with its own message.
                viewModel.Otp = await  viewModel.GetOtp(MobileNumber.Text);
                if (string.IsNullOrEmpty(viewModel.Otp))
                {
                    lblMobNumError.Text = "Please re enter  mobile number";
                    lblMobNumError.IsVisible = true;
                    return;
                }

                if (viewModel.Otp == "0000")
                {
                    lblMobNumError.Text = "Mobile Number is not Authorized for accessing application";
                    lblMobNumError.IsVisible = true;
                    return;
                }
                // The number controls are hidden but keep their text, which the resend tap and the
                // confirm handler still read.
                lblMobNum.IsVisible = false;
                MobileNumber.IsVisible = false;
                Button1.IsVisible = false;

                lblOtp.IsVisible = true;
                OTP.IsVisible = true;
                Button2.IsVisible = true;
                ResendOtp.IsVisible = true;
                // Tapping the resend label runs LoadItemsCommand with the number entered earlier.
                ResendOtp.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command((() =>
                    {
                        viewModel.LoadItemsCommand.Execute(MobileNumber.Text);
                    }))
                });



            }
            catch (Exception)
            {
                // Any exception from the request shows the same message as an empty result.
                lblMobNumError.Text = "Please re enter  mobile number";
                lblMobNumError.IsVisible = true;
                return;
            }
            
            
        }

        private async void Button2_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await viewModel.DataStore.ConfirmOTP(MobileNumber.Text, OTP.Text))
                {
                    lblError.IsVisible = false;

                    // The number is stored JSON-serialized, so readers must deserialize it rather
                    // than read the raw string.
                    Application.Current.Properties["mobileNumber"] =
                        Newtonsoft.Json.JsonConvert.SerializeObject(MobileNumber.Text);

                    // Properties are saved before navigating.
                    await Application.Current.SavePropertiesAsync();
                    await Navigation.PushAsync(new CategoryorFileStatusPage());
                    
                }
                else
                {
                    lblError.IsVisible = true;
                    return;
                }
            }
            catch (Exception)
            {
                // Exceptions are swallowed with no message, leaving the page as it was.
                return;

            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, including a return from a pushed page: offline calls
            // NoInternet, otherwise the update check runs.
            if (!CrossConnectivity.Current.IsConnected)
            {
                viewModel.NoInternet();
            }
            else
            {
                await viewModel.CheckIsAppUpdated();
            }
        }
        

    }

}
