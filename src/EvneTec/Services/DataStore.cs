/*
 * Client for the feasibility web API. Each method builds a URL from the base address, sends one
 * GET or POST through a new HttpClient, and turns the JSON reply into models with Newtonsoft.Json.
 * Most methods fall back to an empty list, an empty string, false, 0 or a new object when the
 * status is not a success, so callers cannot tell a failed request from an empty answer.
 * Exceptions from the request escape from most methods, while UploadImage and GetFiles return the
 * exception message as data. GetSectionDetails alone consults the local database first.
 */
using EvneTec.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace EvneTec.Services
{
    public class DataStore : IDataStore
    {
        /// <summary>
        /// Read from the EVNETEC_API_URL environment variable when it is set, otherwise a fixed
        /// default; paths are appended without a separator, so the value must end with a slash.
        /// </summary>
        private string Baseurl = Environment.GetEnvironmentVariable("EVNETEC_API_URL") ?? "https://erp.watersupply.example/swcfeasibilitymobileapi/api/";
        /// <summary>
        /// Set to true after a successful reply from IsFeasibilityHeaderExistWithFileNumber,
        /// GetFiles or GetAppVersionCode, and never reset to false here.
        /// </summary>
        private bool isInitialized;
        /// <summary>
        /// Asks the server whether a feasibility header exists for the file number; a request that
        /// throws is rethrown to the caller, while a non-success status yields false, the same as a
        /// no from the server.
        /// </summary>
        public async Task<bool> IsFeasibilityHeaderExistWithFileNumber(string fileNumber)
        {
            bool result = false;
            using (HttpClient httpclient = new HttpClient())
            {
                // Placeholder that the GetAsync result replaces; if GetAsync throws, the rethrow
                // means this object is never read.
                HttpResponseMessage response = new HttpResponseMessage();
                try
                {
                    response = await httpclient.GetAsync(Baseurl + "Feasibility/IsFeasibilityHeaderExist?fileNumber=" + fileNumber);
                }
                catch (Exception)
                {
                    throw;
                }
                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());
                    isInitialized = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Asks the login endpoint for an OTP for the number; the reply is a JSON string, so
        /// deserializing it strips the quotes (the body "abc", quotes included, becomes abc), and a
        /// non-success status returns an empty string.
        /// </summary>
        public async Task<string> GetOtp(string mobileNumber)
        {
            HttpClient httpclient = new HttpClient();
            string result = "";
            
            // Any exception from GetAsync reaches the caller, since there is no try block here.
            HttpResponseMessage response = await httpclient.GetAsync(Baseurl + "login/GetOTPForAuthorisedManagers?mobilenumber=" + mobileNumber);
            if (response.IsSuccessStatusCode)
            {
                result = await response.Content.ReadAsStringAsync();
                result = JsonConvert.DeserializeObject<string>(result);

            }
            return result;
        }
        /// <summary>
        /// Returns the server's true or false verdict; a non-success status also gives false, so a
        /// rejected code and a server error look the same.
        /// </summary>
        public async Task<bool> ConfirmOTP(string mobileNumber,string otp)
        {
            HttpClient httpclient = new HttpClient();
            bool res = false;
            HttpResponseMessage response = await httpclient.GetAsync(Baseurl + "login/ConfirmOTP?mobilenumber="+mobileNumber+"&otp="+otp);
            if (response.IsSuccessStatusCode)
            {
                res = JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());

            }
            return res;
        }
        /// <summary>
        /// Same handling as GetOtp against the resend endpoint: the unquoted string on success, an
        /// empty string otherwise.
        /// </summary>
        public async Task<string> ResendOTP(string mobileNumber)
        {
            HttpClient httpclient = new HttpClient();
            string result = "";
            HttpResponseMessage response = await httpclient.GetAsync(Baseurl + "login/ResendOTP?mobileNumber=" + mobileNumber);
            if (response.IsSuccessStatusCode)
            {
                result = await response.Content.ReadAsStringAsync();
                result = JsonConvert.DeserializeObject<string>(result);

            }
            return result;
        }
        /// <summary>
        /// Cache first: the server is asked only when the local section table is empty, and what it
        /// returns is saved there, so later calls return the stored list whatever mobile number is
        /// passed until the table is cleared.
        /// </summary>
        public async Task<List<Models.Section>> GetSectionDetails(string mobilenumber)
        {
            HttpClient httpclient = new HttpClient();
            List<Models.Section> _section = await App.Database.GetSectionDetails();
            if (_section.Count == 0)
            {
                HttpResponseMessage response = await httpclient.GetAsync(Baseurl + "Feasibility/GetSectionDetails?mobileNumber=" + mobilenumber);
                if (response.IsSuccessStatusCode)
                {
                    _section = JsonConvert.DeserializeObject<List<Models.Section>>(await response.Content.ReadAsStringAsync());
                    // Saving only on success means a failed fetch leaves the table empty, and the
                    // next call tries the server again.
                    await App.Database.SaveSectionList(_section);

                    
                }
            }
            return _section;

        }
        /// <summary>
        /// Returns an empty list on a non-success status; a JSON body of null would make Newtonsoft
        /// return null instead, and the same holds for the other list readers below.
        /// </summary>
        public async Task<List<Schema>> GetSchemes()
        {
            HttpClient httpclient = new HttpClient();
            List<Schema> _scheme = new List<Schema>();
            
            HttpResponseMessage response = await httpclient.GetAsync(Baseurl + "Feasibility/GetAllSchema");
            if (response.IsSuccessStatusCode)
            {
                _scheme = JsonConvert.DeserializeObject<List<Schema>>(await response.Content.ReadAsStringAsync());
            }
            return _scheme;

        }
        public async Task<List<ConnectionCategory>> GetCategory()
        {
            HttpClient httpclient = new HttpClient();
            List<ConnectionCategory> _category = new List<ConnectionCategory>();
            
            HttpResponseMessage response = await httpclient.GetAsync(Baseurl + "Feasibility/GetAllCategory");
            if (response.IsSuccessStatusCode)
            {
                _category = JsonConvert.DeserializeObject<List<ConnectionCategory>>(await response.Content.ReadAsStringAsync());
                
            }
            return _category; 

        }

        public async Task<List<WaterSize>> GetWaterMainSize()
        {
            HttpClient httpclient = new HttpClient();
            List<WaterSize> _watersize = new List<WaterSize>();
           
            HttpResponseMessage response = await httpclient.GetAsync(Baseurl + "Feasibility/GetAllWaterMainSize");
            if (response.IsSuccessStatusCode)
            {
                _watersize = JsonConvert.DeserializeObject<List<WaterSize>>(await response.Content.ReadAsStringAsync());


            }
            return _watersize;
        }

        /// <summary>
        /// Pipe types from the server, with the same empty-list fallback as the other readers.
        /// </summary>
        public async Task<List<PipeType>> GetAllPipeTypes()
        {
            HttpClient httpclient = new HttpClient();

            List<PipeType> pipeSizes = new List<PipeType>();
            
            HttpResponseMessage response = await httpclient.GetAsync(Baseurl +
                "Feasibility/GetAllPipeTypes");
            if (response.IsSuccessStatusCode)
            {
                pipeSizes = JsonConvert.DeserializeObject<List<PipeType>>(await response.Content.ReadAsStringAsync());
                
            }
            return pipeSizes;
        }

        public async Task<List<WaterSize>> GetCategoryWiseAllWaterSizes(string categoryId)
        {
            HttpClient httpclient = new HttpClient();
            List<WaterSize> _categoryWiseWaterSizes = new List<WaterSize>();
            HttpResponseMessage response = await httpclient.GetAsync(Baseurl + "Feasibility/GetCategoryWiseAllWaterSizes?categoryId=" + categoryId);
            if (response.IsSuccessStatusCode)
            {
                _categoryWiseWaterSizes = JsonConvert.DeserializeObject<List<WaterSize>>(await response.Content.ReadAsStringAsync());


            }
            return _categoryWiseWaterSizes;

        }
        public async Task<List<SewerageSize>> GetAllSewerageSize()
        {
            HttpClient httpclient = new HttpClient();
            List<SewerageSize> _sewerageSize = new List<SewerageSize>();

            HttpResponseMessage response = await httpclient.GetAsync(Baseurl + "Feasibility/GetAllSewerageSize");

            if (response.IsSuccessStatusCode)
            {
                _sewerageSize = JsonConvert.DeserializeObject<List<SewerageSize>>(await response.Content.ReadAsStringAsync());
            }
          
            return _sewerageSize;

        }
        /// <summary>
        /// Sewerage main sizes come back in the same WaterSize model used for water mains, from a
        /// separate endpoint.
        /// </summary>
        public async Task<List<WaterSize>> GetSewerageMainSize()
        {
            HttpClient httpclient = new HttpClient();
            List<WaterSize> _watersize = new List<WaterSize>();
            HttpResponseMessage response = await httpclient.GetAsync(Baseurl + "Feasibility/GetAllSewerageMainSize");
            if (response.IsSuccessStatusCode)
            {
                _watersize = JsonConvert.DeserializeObject<List<WaterSize>>(await response.Content.ReadAsStringAsync());


            }
            return _watersize;

        }

       
        /// <summary>
        /// Posts the whole FeasibilityDetails as UTF-8 JSON and returns the server's reply as an
        /// unquoted string, or an empty string on a non-success status; exceptions escape.
        /// </summary>
        public async Task<string> Submit(FeasibilityDetails feasibilityDetails)
        {
            string result = "";
            HttpClient httpclient = new HttpClient();
            StringContent objContent = new StringContent(JsonConvert.SerializeObject(feasibilityDetails), Encoding.UTF8, "application/json");
            HttpResponseMessage response = await httpclient.PostAsync(Baseurl + "Feasibility/SaveFeasibility", objContent);
            if (response.IsSuccessStatusCode)
            {
                result = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());

            }
            return result;

        }
        public async Task<List<PendingConnApp>> GetFileStatus(string fileNumber)
        {
            HttpClient httpclient = new HttpClient();
            List<PendingConnApp> status = new List<PendingConnApp>();
            HttpResponseMessage response = await httpclient.GetAsync(Baseurl + "Feasibility/GetFileStatus?fileNumber=" + fileNumber);
            if (response.IsSuccessStatusCode)
            {
                status = JsonConvert.DeserializeObject<List<EvneTec.Models.PendingConnApp>>(await response.Content.ReadAsStringAsync());


            }
            return status;

        }

        /// <summary>
        /// Unlike the other posts, the body is read whatever the status. The result is therefore
        /// the raw reply text on success or error, or the exception message if sending fails, and
        /// callers must tell these apart by content.
        /// </summary>
        public async Task<string> UploadImage(FeasibilityImageDetail feasibilityImageDetail)
        {
            string response = string.Empty;
            var content = new StringContent(JsonConvert.SerializeObject(feasibilityImageDetail), Encoding.UTF8, "application/json");
            using (var httpClient = new HttpClient())
            {
                try
                {
                    var httpResponseMessage = await httpClient.PostAsync(Baseurl + "Feasibility/SaveFeasibilityImage", content);

                    if (httpResponseMessage.Content != null)
                        response = await httpResponseMessage.Content.ReadAsStringAsync();

                }
                catch (Exception ex) { response = ex.Message; }
            }
            return response;
        }
        /// <summary>
        /// Posts the road cutting data as JSON and returns the unquoted reply string, or an empty
        /// string on a non-success status; the catch only rethrows, so exceptions still reach the
        /// caller.
        /// </summary>
        public async Task<string> SaveRoadCuttingCharge(RoadCutting roadCutting)
        {
            string result = "";
            try
            {
                
        
                HttpClient httpclient = new HttpClient();
                StringContent objContent = new StringContent(JsonConvert.SerializeObject(roadCutting), Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpclient.PostAsync(Baseurl + "Feasibility/SaveRoadCuttingCharge", objContent);
                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());


                }
            }
            catch (Exception)
            {
                throw;
            }
        
            return result;

        }

        /// <summary>
        /// Asks the server to price road cutting for three road lengths sent in the query, each
        /// with a Specified flag that is false exactly when its length is 0. For example, 12.5, 0
        /// and 3 send btroadLengthSpecified=True, ccroadLengthSpecified=False and
        /// orroadLengthSpecified=True, since bool.ToString gives True or False.
        /// </summary>
        public async Task<double> GetRoadCuttingCharge(double btroadLength, double ccroadLength, double orroadLength)
        {
            double result = 0;
            try
            {
                var ccLengthSpecified = ccroadLength == 0 ? false : true;
                var btLengthSpecified = btroadLength == 0 ? false : true;
                var orLengthSpecified = orroadLength == 0 ? false : true;
                HttpClient httpclient = new HttpClient();

                // The posted body is only the JSON for an empty string; all inputs travel in the
                // query.
                StringContent objContent = new StringContent(JsonConvert.SerializeObject(""),
                                        Encoding.UTF8,"application/json");
                HttpResponseMessage response = await httpclient.PostAsync(Baseurl
                    + "Feasibility/GetRoadCuttingCharge?" +
                    "btroadLength=" + btroadLength +
                    "&btroadLengthSpecified=" + btLengthSpecified.ToString() +
                    "&ccroadLength=" + ccroadLength +
                    "&ccroadLengthSpecified=" + ccLengthSpecified.ToString() +
                    "&orroadLength=" + orroadLength +
                    "&orroadLengthSpecified=" + orLengthSpecified.ToString(), objContent);
                // A non-success status returns 0, which a caller cannot tell from a genuine zero
                // charge.
                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<double>(await response.Content.ReadAsStringAsync());


                }
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }


        /// <summary>
        /// Dockets for the section code, which is appended to the query as given; an empty list on
        /// a non-success status.
        /// </summary>
        public async Task<List<Docket>> GetDocketListBySectionCode(string sectionCode)
        {
            HttpClient httpclient = new HttpClient();
            List<Docket> dockets = new List<Docket>();
          
            HttpResponseMessage response = await httpclient.GetAsync(Baseurl + "Feasibility/GetDocketListBySectionCode?sectionCode=" + sectionCode);
            if (response.IsSuccessStatusCode)
            {
                dockets = JsonConvert.DeserializeObject<List<Docket>>(await response.Content.ReadAsStringAsync());


            }
            return dockets;

        }
        /// <summary>
        /// Calls the GetCategoryWiseAllTariffCategories endpoint, whose name differs from this
        /// method's; an empty list on failure.
        /// </summary>
        public async Task<List<RBSTariffCategories>> GetRBSTariffCategories(string categoryId)
        {
            HttpClient httpclient = new HttpClient();
            List<RBSTariffCategories> rbsTarrifCategories = new List<RBSTariffCategories>();

            HttpResponseMessage response = await httpclient.GetAsync(Baseurl + "Feasibility/GetCategoryWiseAllTariffCategories?categoryId=" + categoryId);
            if (response.IsSuccessStatusCode)
            {
                rbsTarrifCategories = JsonConvert.DeserializeObject<List<RBSTariffCategories>>(await response.Content.ReadAsStringAsync());


            }
            return rbsTarrifCategories;

        }


        /// <summary>
        /// Same pattern for MIDChargesApplicableArea records of a section code, with an empty list
        /// on failure.
        /// </summary>
        public async Task<List<MIDChargesApplicableArea>> GetMIDChargesApplicableArea(string sectionCode)
        {
            HttpClient httpclient = new HttpClient();
            List<MIDChargesApplicableArea> midCharges = new List<MIDChargesApplicableArea>();

            HttpResponseMessage response = await httpclient.GetAsync(Baseurl + "Feasibility/" +
                "GetMIDChargesApplicableAreaListBySectionCode?sectionCode=" + sectionCode);
            if (response.IsSuccessStatusCode)
            {
                midCharges = JsonConvert.DeserializeObject<List<MIDChargesApplicableArea>>
                (await response.Content.ReadAsStringAsync());


            }
            return midCharges;

        }

        /// <summary>
        /// Takes no filter, unlike GetRBSTariffCategories, which is narrowed by category.
        /// </summary>
        public async Task<List<RBSSewerageTariffCategories>> GetAllRBSSewTariffCategories()
        {
            HttpClient httpclient = new HttpClient();
            List<RBSSewerageTariffCategories> rbsSewTarrifCategories = new List<RBSSewerageTariffCategories>();
            HttpResponseMessage response = await httpclient.GetAsync(Baseurl + "Feasibility/GetAllRBSSewTariffCategories");
            if (response.IsSuccessStatusCode)
            {
                rbsSewTarrifCategories = JsonConvert.DeserializeObject<List<RBSSewerageTariffCategories>>(await response.Content.ReadAsStringAsync());


            }



            return rbsSewTarrifCategories;

        }

        /// <summary>
        /// Returns a newly constructed, empty DTO rather than null when the status is not a
        /// success, so callers should check its contents rather than test for null.
        /// </summary>
        public async Task<FeasibilityMobileAppConnectionLayoutDTO> GetFeasibilityConnLayoutMobileAppDetails(string fileNumber)
        {
            HttpClient httpclient = new HttpClient();
            FeasibilityMobileAppConnectionLayoutDTO feasibilityDetails = new FeasibilityMobileAppConnectionLayoutDTO();
           
            HttpResponseMessage response = await httpclient.GetAsync(Baseurl + "Feasibility/GetFeasibilityConnLayoutMobileAppDetails?fileNumber=" + fileNumber);
            if (response.IsSuccessStatusCode)
            {
                feasibilityDetails = JsonConvert.DeserializeObject<FeasibilityMobileAppConnectionLayoutDTO>(await response.Content.ReadAsStringAsync());


            }
            return feasibilityDetails;

        }

        /// <summary>
        /// Fetches the pending files for a mobile number and reports problems in Item2 instead of
        /// throwing: the response body on a non-success status, or the exception message.
        /// OfflineDataStore.RefreshData treats a non-empty Item2 as failure; an error status with
        /// an empty body leaves Item2 empty too, beside an empty list.
        /// </summary>
        public async Task<Tuple<List<PendingFiles>, string>> GetFiles(string mobileNumber)
        {
            List<PendingFiles> pendingFiles = new List<PendingFiles>();
            string error = string.Empty;
            using (HttpClient httpclient = new HttpClient())
            {
                
                try
                {
                    HttpResponseMessage response = await httpclient.GetAsync(Baseurl + "Feasibility/GetFiles?mobileNumber=" + mobileNumber);
                        if (response.IsSuccessStatusCode)
                        {
                            pendingFiles = JsonConvert.DeserializeObject<List<PendingFiles>>(await response.Content.ReadAsStringAsync());
                        isInitialized = true;


                        }
                        else
                        {
                            error = await response.Content.ReadAsStringAsync();
                        }

                }
                catch (Exception ex) { error = ex.Message; }

            }

            return System.Tuple.Create(pendingFiles, error);

        }
        /// <summary>
        /// Reads the latest version text for the app; request exceptions are rethrown, and a
        /// non-success status gives an empty string.
        /// </summary>
        public async Task<string> GetAppVersionCode()
        {
            string result = string.Empty;
            using (HttpClient httpclient = new HttpClient())
            {
                HttpResponseMessage response = new HttpResponseMessage();

                try
                {
                    response = await httpclient.GetAsync(Baseurl + "Feasibility/GetLatestVersionNoForFeasibilityApp");
                }
                catch (Exception)
                {
                    throw;
                }
                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                    isInitialized = true;
                }
            }
            return result;
        }
    }
}
