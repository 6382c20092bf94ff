/*
 * Wraps one SQLite connection that stores pending files with their child rows, sections,
 * road-cutting charges and document details, plus unsent road-cutting and feasibility-image
 * entries. The unsent entries are kept per user, by the mobile number stored as JSON in the
 * application properties. The two Clear methods empty their table groups by dropping and
 * recreating them. Most reads catch exceptions and return an empty list instead of throwing.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvneTec.Models;
using SQLiteNetExtensionsAsync;
using SQLiteNetExtensionsAsync.Extensions;
using Newtonsoft.Json;

namespace EvneTec
{
	public class Database
	{
		/// <summary>
		/// The single async connection that every method shares; it is opened once in the
		/// constructor.
		/// </summary>
		readonly SQLiteAsyncConnection database;
		/// <summary>
		/// Blocks on each CreateTableAsync so that all six tables exist before any other method
		/// runs. For the two groups of tables, see the Clear methods below.
		/// </summary>
		public Database(string dbPath)
		{
			database = new SQLiteAsyncConnection(dbPath);
			database.CreateTableAsync<RoadCutting>().Wait();
			database.CreateTableAsync<FeasibilityImageDetail>().Wait();
			
			database.CreateTableAsync<PendingFiles>().Wait();
			database.CreateTableAsync<Section>().Wait();
			database.CreateTableAsync<ConnectionFeasibilityRoadCuttingCharges>().Wait();
			database.CreateTableAsync<FeasibilityDocumentDetails>().Wait();
		}

		/// <summary>
		/// Empties the downloaded-data group by dropping and recreating the four tables. The
		/// road-cutting and image tables are left alone. It always returns 1.
		/// </summary>
		public async Task<int> ClearAllTableData()
		{
			await database.DropTableAsync<PendingFiles>();
			await database.DropTableAsync<Section>();
			await database.DropTableAsync<ConnectionFeasibilityRoadCuttingCharges>();
			await database.DropTableAsync<FeasibilityDocumentDetails>();
			await database.CreateTableAsync<PendingFiles>();
			await database.CreateTableAsync<Section>();
			await database.CreateTableAsync<ConnectionFeasibilityRoadCuttingCharges>();
			await database.CreateTableAsync<FeasibilityDocumentDetails>();
			return 1;
		}

		/// <summary>
		/// Empties only the RoadCutting and FeasibilityImageDetail tables, the entries not yet
		/// sent. It always returns 1.
		/// </summary>
		public async Task<int> ClearStoringUnSavedDataTable()
		{
			await database.DropTableAsync<RoadCutting>();
			await database.DropTableAsync<FeasibilityImageDetail>();
			await database.CreateTableAsync<RoadCutting>();
			await database.CreateTableAsync<FeasibilityImageDetail>();
			return 1;

		}

		public async Task<List<PendingFiles>> GetPendingFiles(string sectionCode, string categoryId)
		{
			return await database.Table<PendingFiles>().Where(t => t.SectionCode == sectionCode && t.CategoryId == categoryId).ToListAsync();
		}

		public async Task<PendingFiles> GetFileDetailByFileNumber(string fileNumber)
		{
			return await database.Table<PendingFiles>().Where(t => t.FileNumber == fileNumber).FirstOrDefaultAsync();
		}

		/// <summary>
		/// Counts the section's pending files for the fixed codes "0001", "0002" and "0004", in
		/// that order. Codes with no files still appear with a count of 0. For example, three
		/// "0001" files give [0001:3, 0002:0, 0004:0].
		/// </summary>
		public async Task<List<MobileAppCategoryCount>> GetCategoryFileCountBasedonSection(string sectionCode)
		{
			List<MobileAppCategoryCount> MobileAppCategoryCountList = new List<MobileAppCategoryCount>();
			await database.Table<PendingFiles>().ToListAsync();
			var category1 = await database.Table<PendingFiles>().Where(t => t.CategoryId == "0001" && t.SectionCode == sectionCode).CountAsync();
			var category2 = await database.Table<PendingFiles>().Where(t => t.CategoryId == "0002" && t.SectionCode == sectionCode).CountAsync();
			var category4 = await database.Table<PendingFiles>().Where(t => t.CategoryId == "0004" && t.SectionCode == sectionCode).CountAsync();


			MobileAppCategoryCountList.Add(new MobileAppCategoryCount() { CategoryCodeField = "0001", CategoryCountField = category1, CategoryCountFieldSpecified = true });
			MobileAppCategoryCountList.Add(new MobileAppCategoryCount() { CategoryCodeField = "0002", CategoryCountField = category2, CategoryCountFieldSpecified = true });
			MobileAppCategoryCountList.Add(new MobileAppCategoryCount() { CategoryCodeField = "0004", CategoryCountField = category4, CategoryCountFieldSpecified = true });
			return MobileAppCategoryCountList;
		}
		public async Task<List<FeasibilityDocumentDetails>> GetFileDocuments(string fileNumber)
		{
			return await database.Table<FeasibilityDocumentDetails>().Where(t => t.FileNumber == fileNumber).ToListAsync();

		}

		/// <summary>
		/// Loads the charges through App.Database.GetConnectionFeasibilityRoadCuttingChargesList
		/// and then sets the two road flags on each item. The flags are a pair, and exactly one of
		/// them is true.
		/// </summary>
		public async Task<List<ConnectionFeasibilityRoadCuttingCharges>> GetRoadCuttingChargesList(string fileNumber)
		{
			List<ConnectionFeasibilityRoadCuttingCharges> RoadCuttingCharges = await App.Database.GetConnectionFeasibilityRoadCuttingChargesList(fileNumber);

			foreach (var item in RoadCuttingCharges)
			{
				// Only an exact "BT" marks a BT road. Any other value, including null or a
				// different case, marks the item as another road.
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
			return RoadCuttingCharges;
		}

		#region STORING ROAD CUTTINGS
		/// <summary>
		/// The "mobileNumber" property must be present and hold a JSON string. Only rows saved
		/// under that number are returned.
		/// </summary>
		public async Task<List<RoadCutting>> GetRoadCuttingListAsync()
		{
			//Get all Details.
			var mobileNumber = JsonConvert.DeserializeObject<string>(Xamarin.Forms.Application.Current.Properties["mobileNumber"]as string);
			return await database.Table<RoadCutting>().Where(i => i.MobileNumber == mobileNumber).ToListAsync();
		}
		/// <summary>
		/// Adds the current user's unsent road-cutting and image rows into one total. For example,
		/// 2 road cuttings and 3 images give 5.
		/// </summary>
		public async Task<int> GetRoadCuttingListCount()
		{
			var mobileNumber = JsonConvert.DeserializeObject<string>(Xamarin.Forms.Application.Current.Properties["mobileNumber"] as string);
			var roadCuttingCount = await database.Table<RoadCutting>().Where(i => i.MobileNumber == mobileNumber).CountAsync();
			var feasibilityImgCount = await database.Table<FeasibilityImageDetail>().Where(i => i.MobileNumber == mobileNumber).CountAsync();
			return roadCuttingCount + feasibilityImgCount;
		}

		/// <summary>
		/// Matches on GuId alone, without the mobile-number filter, so it can find a row saved
		/// under another user.
		/// </summary>
		public async Task<RoadCutting> GetRoadCuttingAsync(int id)
		{
			return await database.Table<RoadCutting>().Where(i => i.GuId == id).FirstOrDefaultAsync();
		}

		/// <summary>
		/// Stamps the current mobile number on the item, then removes any row with the same GuId
		/// before inserting. Saving an item twice therefore replaces it instead of duplicating it.
		/// </summary>
		public async Task<int> InsertRoadCuttingItemAsync(RoadCutting item)
		{
			var mobileNumber = JsonConvert.DeserializeObject<string>(Xamarin.Forms.Application.Current.Properties["mobileNumber"] as string);
			item.MobileNumber = mobileNumber;
			var existingItem = await GetRoadCuttingAsync(item.GuId);
			if (existingItem != null) { await DeleteRoadCuttingAsync(existingItem); };
			return await database.InsertAsync(item);
		}


		public async Task<int> DeleteRoadCuttingAsync(RoadCutting item)
		{
			int result = 0;
			// A failed delete is swallowed and reported as 0 rows deleted.
			try { result = await database.DeleteAsync(item); } catch (Exception) { };
			return result;
		}
		#endregion
		#region STORING FEASIBILITY IMG
		public async Task<List<FeasibilityImageDetail>> GetFeasibilityImgListAsync()
		{
			//Get all Details.
			var mobileNumber = JsonConvert.DeserializeObject<string>(Xamarin.Forms.Application.Current.Properties["mobileNumber"] as string);
			return await database.Table<FeasibilityImageDetail>().Where(i => i.MobileNumber == mobileNumber).ToListAsync();
		}
		/// <summary>
		/// Applies the same mobile-number scoping as GetFeasibilityImgListAsync and also narrows
		/// the rows to one file.
		/// </summary>
		public async Task<List<FeasibilityImageDetail>> GetFeasibilityImgListByFileNumberAsync(string fileNumber)
		{
			//Get all Details.
			var mobileNumber = JsonConvert.DeserializeObject<string>(Xamarin.Forms.Application.Current.Properties["mobileNumber"] as string);
			return await database.Table<FeasibilityImageDetail>().Where(i => i.MobileNumber == mobileNumber && i.FileNumber == fileNumber).ToListAsync();
		}

		public async Task<FeasibilityImageDetail> GetFeasibilityImgAsync(int id)
		{
			return await database.Table<FeasibilityImageDetail>().Where(i => i.GuId == id).FirstOrDefaultAsync();
		}

		/// <summary>
		/// Uses the same replace-by-GuId flow as InsertRoadCuttingItemAsync. Here the delete is not
		/// wrapped, so a failure surfaces to the caller.
		/// </summary>
		public async Task<int> InsertFeasibilityImgItemAsync(FeasibilityImageDetail item)
		{
			var mobileNumber = JsonConvert.DeserializeObject<string>(Xamarin.Forms.Application.Current.Properties["mobileNumber"] as string);
			item.MobileNumber = mobileNumber;
			var existingItem = await GetFeasibilityImgAsync(item.GuId);
			if (existingItem != null) { await DeleteFeasibilityImgAsync(existingItem); };
			return await database.InsertAsync(item);
		}


		public async Task<int> DeleteFeasibilityImgAsync(FeasibilityImageDetail item)
		{
			return await database.DeleteAsync(item);
		}
		#endregion

		/// <summary>
		/// Inserts the files and, because the recursive flag is true, their related child objects
		/// as well. It returns 1 on success and 0 on any exception.
		/// </summary>
		public async Task<int> SaveFilesList(List<PendingFiles> filesList)
		{
			try
			{
				await database.InsertAllWithChildrenAsync(filesList, true);
				return 1;
			}
			catch (Exception)
			{
				return 0;
			}
		}

		/// <summary>
		/// Returns the files with their children loaded, or an empty list if the read throws.
		/// </summary>
		public async Task<List<PendingFiles>> GetFilesList()
		{
			List<PendingFiles> files = new List<PendingFiles>();
			try
			{
				files = await database.GetAllWithChildrenAsync<PendingFiles>();
			}
			catch (Exception)
			{

			}
			return files;
		}

		public async Task<List<ConnectionFeasibilityRoadCuttingCharges>> GetConnectionFeasibilityRoadCuttingChargesList(string fileNumber)
		{
			List<ConnectionFeasibilityRoadCuttingCharges> connectionFeasibilityRoadCuttingChargesList = new List<ConnectionFeasibilityRoadCuttingCharges>();
			try
			{
				 // Equals runs inside the query, so fileNumber is compared against each row's
				 // FileNumber.
				 connectionFeasibilityRoadCuttingChargesList = await database.Table<ConnectionFeasibilityRoadCuttingCharges>().Where(t=>t.FileNumber.Equals(fileNumber)).ToListAsync();

			}
			catch (Exception)
			{

			}
			return connectionFeasibilityRoadCuttingChargesList;
		}

		#region Section
		/// <summary>
		/// Replaces the whole Section table, blocking on the drop and create. An empty list leaves
		/// the table empty and returns 0. Otherwise it returns the number of rows inserted after
		/// Distinct removes duplicates by Section's equality.
		/// </summary>
		public async Task<int> SaveSectionList(List<Section> sectionList)
		{
			database.DropTableAsync<Section>().Wait();
			database.CreateTableAsync<Section>().Wait();
			if (sectionList.Count > 0)
			{
				return await database.InsertAllAsync(sectionList.Distinct());
			}
			else
			{
				return 0;
			}
		}

		public async Task<List<Section>> GetSectionDetails()
		{
			List<Section> sectionList = new List<Section>();
			try
			{
				sectionList = await database.Table<Section>().ToListAsync();
			}
			catch (Exception)
			{

			}
			return sectionList;
		}
		#endregion
	}
}
