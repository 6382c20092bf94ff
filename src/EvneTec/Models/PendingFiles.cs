/*
 * A pending application file record that is stored in the local SQLite database and bound to
 * views. Every scalar property except IsFeasibilityHeaderExist stores its value through
 * SetProperty from BaseDataObject, and FileNumber is the table key. Two child lists, uploaded
 * documents and road cutting charges, hang off SQLiteNetExtensions one-to-many relations that
 * cascade on read and insert only. IOfflineDataStore serves these records by section and category
 * or by file number, and IDataStore.GetFiles returns a list of them paired with a string.
 */
using System;
using System.Collections.Generic;
using SQLite;
using Xamarin.Forms.Internals;
using SQLiteNetExtensions.Attributes;

namespace EvneTec.Models
{
    /// <summary>
    /// Preserve(AllMembers = true) stops the linker from stripping members that are reached only by
    /// reflection, as the SQLite mapper and bindings reach them.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class PendingFiles : BaseDataObject
    {
        /// <summary>
        /// String fields start as string.Empty, so a freshly constructed record reports empty text
        /// rather than null; a setter can still store null.
        /// </summary>
        private string fileNumber = string.Empty;
        private string address = string.Empty;
        private string pipeSize = string.Empty;
        private string applicantName = string.Empty;
        private string mobileNumber = string.Empty;
        private string plotArea = string.Empty;
        /// <summary>
        /// Value-type fields start at false or 0, so a record with no charges set reads
        /// IsRoadChargesExist false and RoadCuttingCharges 0.
        /// </summary>
        private bool isRoadChargesExist;
        private double roadCuttingCharges;
        private string categoryType = string.Empty;
        private int plotAreaSqMtrs;
        private int totalPlinthArea;
        private string waterPipeSize = string.Empty;
        private string seweragePipeSize = string.Empty;
        private string fifoStatus = string.Empty;
        private string type = string.Empty;
        private string name = string.Empty;
        /// <summary>
        /// Nullable, so a record without a request date holds null rather than DateTime.MinValue.
        /// </summary>
        private DateTime? requestDate;
        private string sectionCode = string.Empty;
        private bool isFeasibilityHeaderExistField;
        private string categoryId = string.Empty;

        /// <summary>
        /// With CascadeRead and CascadeInsert, the extension fills this list when the record is
        /// read with its children and inserts the items when the record is inserted with children.
        /// Updates and deletes of the record leave child rows alone, and a record read without
        /// children leaves the list null.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead | CascadeOperation.CascadeInsert)]
        public List<FeasibilityDocumentDetails> UploadedDocuments { get; set; }

        /// <summary>
        /// Follows the same cascade rule as UploadedDocuments. This list is separate from the
        /// scalar RoadCuttingCharges and IsRoadChargesExist, and nothing here keeps them
        /// consistent.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.CascadeRead | CascadeOperation.CascadeInsert)]
        public List<ConnectionFeasibilityRoadCuttingCharges> RoadCuttingChargeses { get; set; }

        /// <summary>
        /// FileNumber is the table's primary key, so each file number maps to at most one stored
        /// record; inserting a second record with the same number violates the key.
        /// </summary>
        [PrimaryKey]
        public string FileNumber
        {
            get
            {
                return fileNumber;
            }
            set
            {
                // Each setter passes its property name to SetProperty as a string literal, so
                // renaming a property means updating that literal as well.
                SetProperty(ref fileNumber, value, "FileNumber");
            }
        }

        public string Address
        {
            get
            {
                return address;
            }
            set
            {
                SetProperty(ref address, value, "Address");
            }
        }

        public string PipeSize
        {
            get
            {
                return pipeSize;
            }
            set
            {
                SetProperty(ref pipeSize, value, "PipeSize");
            }
        }

        public string ApplicantName
        {
            get
            {
                return applicantName;
            }
            set
            {
                SetProperty(ref applicantName, value, "ApplicantName");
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

        public string PlotArea
        {
            get
            {
                return plotArea;
            }
            set
            {
                SetProperty(ref plotArea, value, "PlotArea");
            }
        }

        public bool IsRoadChargesExist
        {
            get
            {
                return isRoadChargesExist;
            }
            set
            {
                SetProperty(ref isRoadChargesExist, value, "IsRoadChargesExist");
            }
        }

        public double RoadCuttingCharges
        {
            get
            {
                return roadCuttingCharges;
            }
            set
            {
                SetProperty(ref roadCuttingCharges, value, "RoadCuttingCharges");
            }
        }

        /// <summary>
        /// An integer area kept alongside the string PlotArea; the two are set independently.
        /// </summary>
        public int PlotAreaSqMtrs
        {
            get
            {
                return plotAreaSqMtrs;
            }
            set
            {
                SetProperty(ref plotAreaSqMtrs, value, "PlotAreaSqMtrs");
            }
        }

        public string CategoryType
        {
            get
            {
                return categoryType;
            }
            set
            {
                SetProperty(ref categoryType, value, "CategoryType");
            }
        }

        public int TotalPlinthArea
        {
            get
            {
                return totalPlinthArea;
            }
            set
            {
                SetProperty(ref totalPlinthArea, value, "TotalPlinthArea");
            }
        }

        public string WaterPipeSize
        {
            get
            {
                return waterPipeSize;
            }
            set
            {
                SetProperty(ref waterPipeSize, value, "WaterPipeSize");
            }
        }

        public string SeweragePipeSize
        {
            get
            {
                return seweragePipeSize;
            }
            set
            {
                SetProperty(ref seweragePipeSize, value, "SeweragePipeSize");
            }
        }

        public string FifoStatus
        {
            get
            {
                return fifoStatus;
            }
            set
            {
                SetProperty(ref fifoStatus, value, "FifoStatus");
            }
        }

        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                SetProperty(ref type, value, "Type");
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                SetProperty(ref name, value, "Name");
            }
        }

        public DateTime? RequestDate
        {
            get
            {
                return requestDate;
            }
            set
            {
                SetProperty(ref requestDate, value, "RequestDate");
            }
        }

        public string SectionCode
        {
            get
            {
                return sectionCode;
            }
            set
            {
                SetProperty(ref sectionCode, value, "SectionCode");
            }
        }

        public string CategoryId
        {
            get
            {
                return categoryId;
            }
            set
            {
                SetProperty(ref categoryId, value, "CategoryId");
            }
        }

        /// <summary>
        /// Unlike every other property here, this one assigns its field directly, so setting it
        /// bypasses SetProperty and anything that method raises.
        /// </summary>
        public bool IsFeasibilityHeaderExist
        {
            get { return isFeasibilityHeaderExistField; }
            set
            {
                isFeasibilityHeaderExistField = value;
            }
        }
    }
}
