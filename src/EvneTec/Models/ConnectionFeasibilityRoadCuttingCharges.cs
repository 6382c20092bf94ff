/*
 * One road-cutting measurement for a feasibility file: the length, width and depth of a cut, the
 * road type, and details of an attached image with its coordinates. It is stored in the local
 * SQLite database under an auto-increment key and is tied to a pending file through FileNumber.
 * Most values sit in public backing fields behind pass-through properties, with
 * XmlSerializer-style Specified flags. The two road type flags instead go through the inherited
 * SetProperty. OfflineDataStore.GetRoadCuttingChargesList sets those flags from RoadType after
 * loading.
 */
using EvneTec.Helpers;
using System.Xml.Serialization;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace EvneTec.Models
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class ConnectionFeasibilityRoadCuttingCharges : BaseDataObject
    {
        /// <summary>
        /// Starts true so a new record counts as an other road until told otherwise; isBTRoad
        /// starts false, so the pair begins consistent.
        /// </summary>
        public bool isOtherRoad=true;

        public decimal cuttingDepthField;

        public bool cuttingDepthFieldSpecified;

        public decimal cuttingLengthField;

        public bool cuttingLengthFieldSpecified;

        public decimal cuttingWidthField;

        public bool cuttingWidthFieldSpecified;

        public int eifFeasibilityIDField;

        public bool eifFeasibilityIDFieldSpecified;

        public int feasibilityIDField;

        public bool feasibilityIDFieldSpecified;

        public string feasibilityImagePathField;

        public string fileNumberField;

        public int imageTypeField;

        public bool imageTypeFieldSpecified;

        public string imageTypeNameField;

        public string imgFileNameField;

        /// <summary>
        /// Latitude and longitude are kept as text, so no range or format is checked here.
        /// </summary>
        public string imgLatitudeField;

        public string imgLongitudeField;

        public string roadTypeField;

        /// <summary>
        /// sqlite-net assigns this key on insert; it is local to the device and separate from
        /// FeasibilityID and the inherited Id.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int RoadCuttingChargesId { get; set; }

        /// <summary>
        /// Cut dimensions are decimals with no unit or range enforced here; a 0 with its Specified
        /// flag false means the value was not given.
        /// </summary>
        public decimal CuttingDepth
        {
            get
            {
                return this.cuttingDepthField;
            }
            set
            {
                this.cuttingDepthField = value;
            }
        }

        public bool CuttingDepthSpecified
        {
            get
            {
                return this.cuttingDepthFieldSpecified;
            }
            set
            {
                this.cuttingDepthFieldSpecified = value;
            }
        }

        public decimal CuttingLength
        {
            get
            {
                return this.cuttingLengthField;
            }
            set
            {
                this.cuttingLengthField = value;
            }
        }

        public bool CuttingLengthSpecified
        {
            get
            {
                return this.cuttingLengthFieldSpecified;
            }
            set
            {
                this.cuttingLengthFieldSpecified = value;
            }
        }

        public decimal CuttingWidth
        {
            get
            {
                return this.cuttingWidthField;
            }
            set
            {
                this.cuttingWidthField = value;
            }
        }

        public bool CuttingWidthSpecified
        {
            get
            {
                return this.cuttingWidthFieldSpecified;
            }
            set
            {
                this.cuttingWidthFieldSpecified = value;
            }
        }

        public int EifFeasibilityID
        {
            get
            {
                return this.eifFeasibilityIDField;
            }
            set
            {
                this.eifFeasibilityIDField = value;
            }
        }

        public bool EifFeasibilityIDSpecified
        {
            get
            {
                return this.eifFeasibilityIDFieldSpecified;
            }
            set
            {
                this.eifFeasibilityIDFieldSpecified = value;
            }
        }

        public int FeasibilityID
        {
            get
            {
                return this.feasibilityIDField;
            }
            set
            {
                this.feasibilityIDField = value;
            }
        }

        public bool FeasibilityIDSpecified
        {
            get
            {
                return this.feasibilityIDFieldSpecified;
            }
            set
            {
                this.feasibilityIDFieldSpecified = value;
            }
        }

        public string FeasibilityImagePath
        {
            get
            {
                return this.feasibilityImagePathField;
            }
            set
            {
                this.feasibilityImagePathField = value;
            }
        }

        /// <summary>
        /// The SQLiteNetExtensions attribute declares this column as referring to PendingFiles, so
        /// many road-cutting rows can belong to one file number.
        /// </summary>
        [ForeignKey(typeof(PendingFiles))]
        public string FileNumber
        {
            get
            {
                return this.fileNumberField;
            }
            set
            {
                this.fileNumberField = value;
            }
        }

        /// <summary>
        /// ImageType is a number and ImageTypeName is its text; nothing here keeps the two in step.
        /// </summary>
        public int ImageType
        {
            get
            {
                return this.imageTypeField;
            }
            set
            {
                this.imageTypeField = value;
            }
        }

        public bool ImageTypeSpecified
        {
            get
            {
                return this.imageTypeFieldSpecified;
            }
            set
            {
                this.imageTypeFieldSpecified = value;
            }
        }

        public string ImageTypeName
        {
            get
            {
                return this.imageTypeNameField;
            }
            set
            {
                this.imageTypeNameField = value;
            }
        }

        public string ImgFileName
        {
            get
            {
                return this.imgFileNameField;
            }
            set
            {
                this.imgFileNameField = value;
            }
        }

        public string ImgLatitude
        {
            get
            {
                return this.imgLatitudeField;
            }
            set
            {
                this.imgLatitudeField = value;
            }
        }

        public string ImgLongitude
        {
            get
            {
                return this.imgLongitudeField;
            }
            set
            {
                this.imgLongitudeField = value;
            }
        }

        /// <summary>
        /// Free text; OfflineDataStore compares it with the exact string BT, so any other value,
        /// including null or a different case, counts as an other road.
        /// </summary>
        public string RoadType
        {
            get
            {
                return this.roadTypeField;
            }
            set
            {
                this.roadTypeField = value;
            }
        }
        /// <summary>
        /// Public field read by IsBTRoad; writing it directly bypasses the SetProperty call in the
        /// property.
        /// </summary>
        public bool isBTRoad;

        /// <summary>
        /// Setting one flag never changes the other flag or RoadType, so callers set both, as the
        /// loader does, and must update RoadType themselves if the choice has to persist.
        /// </summary>
        public bool IsBTRoad
        {
            get { return isBTRoad; }
            set
            {
                SetProperty(ref isBTRoad, value);
            }
        }
        public bool IsOtherRoad
        {
            get { return isOtherRoad; }
            set
            {
                SetProperty(ref isOtherRoad, value);
            }
        }
    }
}
