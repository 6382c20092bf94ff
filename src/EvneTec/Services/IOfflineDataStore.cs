/*
 * Declares asynchronous local data calls keyed by a mobile number, a section code or a file
 * number, plus a call that clears all table data.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using EvneTec.Models;



namespace EvneTec.Services
{
    public interface IOfflineDataStore
    {
        Task<int> RefreshData(string mobilenumber);
        /// <summary>
        /// reqFromLogout tells the implementation whether the clear was requested by logout.
        /// </summary>
        Task ClearAllTableData(bool reqFromLogout);
        Task<List<PendingFiles>> GetPendingFiles(string sectionCode, string category);
        Task<PendingFiles> GetFileDetailByFileNumber(string fileNumber);
        Task<List<MobileAppCategoryCount>> GetCategoryFileCountBasedonSection(string sectionCode);
        Task<List<FeasibilityDocumentDetails>> GetFileDocuments(string fileNumber);
        Task<List<ConnectionFeasibilityRoadCuttingCharges>> GetRoadCuttingChargesList(string fileNumber);
        Task<List<FeasibilityImageDetail>> GetFeasibilityImgListByFileNumberAsync(string fileNumber);
    }
}
