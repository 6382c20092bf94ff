/*
 * A road cutting entry that carries an image reference, its coordinates, the road type, the cut
 * dimensions and upload state, tied to a file number, an employee id and a mobile number. It
 * derives from Helpers.ObservableObject rather than BaseDataObject. Every property except the
 * SQLite key GuId stores its value through SetProperty. IDataStore.SaveRoadCuttingCharge accepts a
 * record of this type.
 */
using System;
using SQLite;
using Xamarin.Forms.Internals;

namespace EvneTec.Models
{
    [Preserve(AllMembers = true)]
    public class RoadCutting : Helpers.ObservableObject
    {
        #region Properties

        /// <summary>
        /// String fields start as string.Empty, so an unfilled entry reports empty text rather than
        /// null.
        /// </summary>
        private string fileNo = string.Empty;
        private string empId = string.Empty;
        /// <summary>
        /// Set to the local time at which the object is constructed, not the time an image is
        /// taken. An entry read back from the database is overwritten with the stored value through
        /// the setter.
        /// </summary>
        private DateTime captureDate = DateTime.Now;
        private string image = string.Empty;
        /// <summary>
        /// Coordinates are kept as strings while GetLocation exposes doubles, so a caller must
        /// format them when filling an entry.
        /// </summary>
        private string imageLatitude = string.Empty;
        private string imageLongitude = string.Empty;
        /// <summary>
        /// A plain int with no range check here; it defaults to 0.
        /// </summary>
        private int imageType;
        private string roadType = string.Empty;
        private decimal cuttingLength;
        /// <summary>
        /// Width defaults to 0.3, while length and depth default to 0. The double literal converts
        /// to exactly 0.3m because a double-to-decimal conversion keeps at most 15 significant
        /// digits.
        /// </summary>
        private decimal cuttingWidth = (decimal)0.3;
        private decimal cuttingDepth;
        private bool isResponseSuccess;
        private string imagePath = string.Empty;
        private string uploadedImageName = string.Empty;
        private string dataType = string.Empty;
        private string mobileNumber = string.Empty;

        #endregion

        /// <summary>
        /// SQLite assigns GuId when the entry is inserted; before that it reads 0.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int GuId { get; set; }

        public string FileNo
        {
            get
            {
                return fileNo;
            }
            set
            {
                SetProperty(ref fileNo, value, "FileNo");
            }
        }

        public string EmpId
        {
            get
            {
                return empId;
            }
            set
            {
                SetProperty(ref empId, value, "EmpId");
            }
        }

        public DateTime CaptureDate
        {
            get
            {
                return captureDate;
            }
            set
            {
                SetProperty(ref captureDate, value, "CaptureDate");
            }
        }

        public string Image
        {
            get
            {
                return image;
            }
            set
            {
                SetProperty(ref image, value, "Image");
            }
        }

        public string ImageLatitude
        {
            get
            {
                return imageLatitude;
            }
            set
            {
                SetProperty(ref imageLatitude, value, "ImageLatitude");
            }
        }

        public string ImageLongitude
        {
            get
            {
                return imageLongitude;
            }
            set
            {
                SetProperty(ref imageLongitude, value, "ImageLongitude");
            }
        }

        public int ImageType
        {
            get
            {
                return imageType;
            }
            set
            {
                SetProperty(ref imageType, value, "ImageType");
            }
        }

        public string RoadType
        {
            get
            {
                return roadType;
            }
            set
            {
                SetProperty(ref roadType, value, "RoadType");
            }
        }

        public decimal CuttingLength
        {
            get
            {
                return cuttingLength;
            }
            set
            {
                SetProperty(ref cuttingLength, value, "CuttingLength");
            }
        }

        public decimal CuttingWidth
        {
            get
            {
                return cuttingWidth;
            }
            set
            {
                SetProperty(ref cuttingWidth, value, "CuttingWidth");
            }
        }

        public decimal CuttingDepth
        {
            get
            {
                return cuttingDepth;
            }
            set
            {
                SetProperty(ref cuttingDepth, value, "CuttingDepth");
            }
        }

        public bool IsResponseSuccess
        {
            get
            {
                return isResponseSuccess;
            }
            set
            {
                SetProperty(ref isResponseSuccess, value, "IsResponseSuccess");
            }
        }

        public string ImagePath
        {
            get
            {
                return imagePath;
            }
            set
            {
                SetProperty(ref imagePath, value, "ImagePath");
            }
        }

        /// <summary>
        /// ImagePath and UploadedImageName are separate values, and nothing here derives one from
        /// the other.
        /// </summary>
        public string UploadedImageName
        {
            get
            {
                return uploadedImageName;
            }
            set
            {
                SetProperty(ref uploadedImageName, value, "UploadedImageName");
            }
        }

        public string DataType
        {
            get
            {
                return dataType;
            }
            set
            {
                SetProperty(ref dataType, value, "DataType");
            }
        }

        public string MobileNumber
        {
            get
            {
                return mobileNumber;
            }
            set
            {
                SetProperty(ref mobileNumber, value, "MobileNumber");
            }
        }
    }
}
