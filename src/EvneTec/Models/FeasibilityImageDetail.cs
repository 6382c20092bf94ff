/*
 * Stores one captured feasibility image as a SQLite row keyed by an auto-incremented GuId, with
 * its location, depth, capture time and upload outcome. Every property reads its backing field
 * directly but writes through the base class's SetProperty, so changes go through the same path as
 * in other BaseDataObject models. String fields start as string.Empty rather than null, so readers
 * get an empty value until something is assigned. CaptureDate defaults to the moment the object is
 * constructed, not when it is saved or uploaded.
 */
using System;

using Xamarin.Forms.Internals;

using SQLite;
using SQLiteNetExtensions.Attributes;
using Newtonsoft.Json;

namespace EvneTec.Models
{
    [Preserve(AllMembers = true)]
    public class FeasibilityImageDetail : BaseDataObject
    {

        public string fileNumber = string.Empty;

        public decimal depth;

        public int feasibilityId;

        public string empId = string.Empty;

        /// <summary>
        /// Evaluated once per instance from the device's local clock at construction, so it
        /// reflects creation time unless CaptureDate is assigned later.
        /// </summary>
        public DateTime captureDate = DateTime.Now;

        public string image = string.Empty;

        /// <summary>
        /// Latitude and longitude are kept as text rather than numbers, so no range or format check
        /// applies to them here.
        /// </summary>
        public string imageLatitude = string.Empty;

        public string imageLongitude = string.Empty;

        public int imageType;

        /// <summary>
        /// Defaults to false, so a new record reads as not successful until something sets it.
        /// </summary>
        public bool isResponseSuccess;

        public string imagePath = string.Empty;

        public string uploadedImageName = string.Empty;

        public string dataType = string.Empty;

        /// <summary>
        /// Unlike the fields above, this one is private, so it can only be reached through
        /// MobileNumber.
        /// </summary>
        private string mobileNumber = string.Empty;

        #region Properties

        public string FileNumber
        {
            get
            {
                return this.fileNumber;
            }
            set
            {
                this.SetProperty(ref this.fileNumber, value);
            }
        }

        /// <summary>
        /// Stored as a decimal, and the setter accepts any value, including zero or negative.
        /// </summary>
        public decimal Depth
        {
            get
            {
                return this.depth;
            }
            set
            {
                this.SetProperty(ref this.depth, value);
            }
        }

        public int FeasibilityId
        {
            get
            {
                return this.feasibilityId;
            }
            set
            {
                this.SetProperty(ref this.feasibilityId, value);
            }
        }

        public string EmpId
        {
            get
            {
                return this.empId;
            }
            set
            {
                this.SetProperty(ref this.empId, value);
            }
        }

        public DateTime CaptureDate
        {
            get
            {
                return this.captureDate;
            }
            set
            {
                this.SetProperty(ref this.captureDate, value);
            }
        }

        public string Image
        {
            get
            {
                return this.image;
            }
            set
            {
                this.SetProperty(ref this.image, value);
            }
        }

        public string ImageLatitude
        {
            get
            {
                return this.imageLatitude;
            }
            set
            {
                this.SetProperty(ref this.imageLatitude, value);
            }
        }

        public string ImageLongitude
        {
            get
            {
                return this.imageLongitude;
            }
            set
            {
                this.SetProperty(ref this.imageLongitude, value);
            }
        }

        public int ImageType
        {
            get
            {
                return this.imageType;
            }
            set
            {
                this.SetProperty(ref this.imageType, value);
            }
        }

        public bool IsResponseSuccess
        {
            get
            {
                return this.isResponseSuccess;
            }
            set
            {
                this.SetProperty(ref this.isResponseSuccess, value);
            }
        }

        public string ImagePath
        {
            get
            {
                return this.imagePath;
            }
            set
            {
                this.SetProperty(ref this.imagePath, value);
            }
        }

        public string UploadedImageName
        {
            get
            {
                return this.uploadedImageName;
            }
            set
            {
                this.SetProperty(ref this.uploadedImageName, value);
            }
        }

        public string DataType
        {
            get
            {
                return this.dataType;
            }
            set
            {
                this.SetProperty(ref this.dataType, value);
            }
        }

        /// <summary>
        /// Zero until the row is inserted, after which SQLite fills in the next key; it is a plain
        /// auto-property and does not go through SetProperty.
        /// </summary>
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int GuId { get; set; }

        public string MobileNumber
        {
            get
            {
                return this.mobileNumber;
            }
            set
            {
                this.SetProperty(ref this.mobileNumber, value);
            }
        }

        #endregion
    }
}
