/*
 * Local-first access to feasibility data. RefreshData pulls the pending file list and sections
 * from the server through DataStore into the app database, and the other methods read back from
 * App.Database. Reads that catch exceptions return an empty object or list instead of failing.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using EvneTec.Models;

namespace EvneTec.Services
{
    public class OfflineDataStore : IOfflineDataStore
    {
        private readonly IDataStore _dataStore;

        public OfflineDataStore()
        {
            _dataStore = new DataStore();
        }

        /// <summary>
        /// Fetches the files first. Only on success does it clear the local tables (keeping unsaved
        /// data), save the new list, and call GetSectionDetails, whose result is discarded; that
        /// call reloads sections when their table is empty. It returns 1 when GetFiles reports an
        /// error and also when SaveFilesList returns 1; any other save result, or an exception,
        /// gives 0.
        /// </summary>
        public async Task<int> RefreshData(string mobilenumber)
        {
            int status = 0;
            try
            {
                var tupleResponse = await _dataStore.GetFiles(mobilenumber);

                if (!string.IsNullOrEmpty(tupleResponse.Item2))
                {
                    return status = 1;
                }
                else
                {
                    // Clearing waits until the download has succeeded, so a failed fetch keeps the
                    // existing local data.
                    await ClearAllTableData(false);
                    var saveFilesListStatus = await App.Database.SaveFilesList(tupleResponse.Item1);

                    await _dataStore.GetSectionDetails(mobilenumber);


                    if (saveFilesListStatus == 1)
                        return status = 1;
                }
            }
            catch (Exception) { status = 0; }
            return status;
        }

        /// <summary>
        /// Passing true, as on logout, also empties the table of unsaved work; RefreshData passes
        /// false to keep it.
        /// </summary>
        public async Task ClearAllTableData(bool reqfromLogout)
        {
            await App.Database.ClearAllTableData();
            if (reqfromLogout)
                await App.Database.ClearStoringUnSavedDataTable();
        }
        public async Task<List<PendingFiles>> GetPendingFiles(string sectionCode,string category)
        {
            List<PendingFiles> pendingFiles = await App.Database.GetPendingFiles(sectionCode, category);

            return pendingFiles;
        }
        /// <summary>
        /// An exception from the database is swallowed, and the empty PendingFiles created first is
        /// returned.
        /// </summary>
        public async Task<PendingFiles> GetFileDetailByFileNumber(string fileNumber)
        {
            PendingFiles pendingFile = new PendingFiles();
            try
            {
                pendingFile = await App.Database.GetFileDetailByFileNumber(fileNumber);

            }
            catch (Exception)
            {
            }
            return pendingFile;
        }
        public async Task<List<MobileAppCategoryCount>> GetCategoryFileCountBasedonSection(string sectionCode)
        {
            List<MobileAppCategoryCount> pendingFiles = await App.Database.GetCategoryFileCountBasedonSection(sectionCode);

            return pendingFiles;
        }
        /// <summary>
        /// Derives the road type flags from RoadType: only the exact, case-sensitive text BT marks
        /// a BT road, so bt, null or anything else becomes an other road.
        /// </summary>
        public async Task<List<ConnectionFeasibilityRoadCuttingCharges>> GetRoadCuttingChargesList(string fileNumber)
        {
            List<ConnectionFeasibilityRoadCuttingCharges> pendingFiles = await App.Database.GetConnectionFeasibilityRoadCuttingChargesList(fileNumber);
            foreach (var item in pendingFiles)
            {
                if (item.RoadType == "BT")
                {
                    item.IsBTRoad = true;
                    item.IsOtherRoad = false;
                }
                else
                {
                    item.IsBTRoad = false;
                    item.IsOtherRoad = true;
                }
            }
            return pendingFiles;
        }
        public async Task<List<FeasibilityImageDetail>> GetFeasibilityImgListByFileNumberAsync(string fileNumber)
        {
            List<FeasibilityImageDetail> feasibilityImageDetails = await App.Database.GetFeasibilityImgListByFileNumberAsync(fileNumber);
            return feasibilityImageDetails;
        }

        /// <summary>
        /// Database errors are swallowed, and an empty list is returned.
        /// </summary>
        public async Task<List<FeasibilityDocumentDetails>> GetFileDocuments(string fileNumber)
        {
            List<FeasibilityDocumentDetails> feasibilityDocumentDetails = new List<FeasibilityDocumentDetails>();
            try
            {
                feasibilityDocumentDetails = await App.Database.GetFileDocuments(fileNumber);

            }
            catch (Exception)
            {
            }
            return feasibilityDocumentDetails;
        }
    }
}
