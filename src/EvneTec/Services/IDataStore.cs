/*
 * Declares the asynchronous remote calls the app makes: OTP login by mobile number, lookup lists,
 * file and docket queries, feasibility submission, image upload and road cutting charges. Each
 * call returns a Task, so callers await the result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvneTec.Models;


namespace EvneTec.Services
{
    public interface IDataStore
    {
        /// <summary>
        /// get data from services section list
        /// </summary>
        /// <returns>services list</returns>
        Task<List<Section>> GetSectionDetails(string mobilenumber);
        /// <summary>
        /// The OTP calls are keyed by mobile number. GetOtp and ResendOTP return a string, while
        /// ConfirmOTP reports the check as a bool.
        /// </summary>
        Task<string> GetOtp(string mobileNumber);
        Task<bool> ConfirmOTP(string mobileNumber, string otp);
        Task<string> ResendOTP(string mobileNumber);
        Task<List<Schema>> GetSchemes();
        Task<List<ConnectionCategory>> GetCategory();
        Task<List<WaterSize>> GetWaterMainSize();
        Task<List<PipeType>> GetAllPipeTypes();
        Task<List<WaterSize>> GetCategoryWiseAllWaterSizes(string categoryId);
        Task<List<SewerageSize>> GetAllSewerageSize();
        Task<List<WaterSize>> GetSewerageMainSize();
        Task<string> Submit(FeasibilityDetails feasibilityDetails);
        Task<List<PendingConnApp>> GetFileStatus(string fileNumber);
        Task<string> SaveRoadCuttingCharge(RoadCutting roadCutting);
        Task<string> UploadImage(FeasibilityImageDetail feasibilityImageDetail);
        Task<List<Docket>> GetDocketListBySectionCode(string sectionCode);
        Task<List<RBSTariffCategories>> GetRBSTariffCategories(string categoryId);
        Task<List<MIDChargesApplicableArea>> GetMIDChargesApplicableArea(string sectionCode);
        Task<List<RBSSewerageTariffCategories>> GetAllRBSSewTariffCategories();
        /// <summary>
        /// Takes three road lengths and returns the computed charge as a double.
        /// </summary>
        Task<double> GetRoadCuttingCharge(double btroadLength, double ccroadLength, double orroadLength);
        Task<bool> IsFeasibilityHeaderExistWithFileNumber(string fileNumber);
        Task<FeasibilityMobileAppConnectionLayoutDTO> GetFeasibilityConnLayoutMobileAppDetails(string fileNumber);
        /// <summary>
        /// Returns the files and a separate string together in one tuple.
        /// </summary>
        Task<Tuple<List<PendingFiles>, string>> GetFiles(string mobileNumber);
        Task<string> GetAppVersionCode();
    }
}
