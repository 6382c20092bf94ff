/*
 * Holds one record of accepted plot, building, water and sewerage sizing, road lengths, estimated
 * costs, tariff and area codes, yes/no style int flags and approval details as a flat, settable
 * data object with no logic of its own. Most values live in private fields, and their setters go
 * through SetProperty inherited from BaseDataObject. The bool XxxSpecified properties, WaterLength
 * and the object references at the end are plain auto-properties, so whatever SetProperty does
 * never happens for them. Each code string and its matching object reference are set
 * independently, and nothing in the class keeps the two consistent.
 */
using System.Runtime.CompilerServices;

using Xamarin.Forms.Internals;

using Newtonsoft.Json;

using SQLite;
using SQLiteNetExtensions.Attributes;

namespace EvneTec.Models
{
    /// <summary>
    /// Tells the Xamarin linker to keep every member, so properties that are only reached by
    /// reflection, such as by a JSON serializer or a database mapper, are not stripped from linked
    /// builds.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class FeasibilityDetails : BaseDataObject
    {

        /// <summary>
        /// Each string field starts as string.Empty, so a new instance reads back empty strings
        /// rather than null. The setters do not guard against null, though, so assigning null is
        /// stored as null.
        /// </summary>
        private string fileNumber = string.Empty;

        private string schemaCode = string.Empty;

        /// <summary>
        /// Numeric fields start at the type default of 0. A value of 0 therefore cannot be told
        /// apart from "never set" unless the matching XxxSpecified flag is checked.
        /// </summary>
        private decimal acceptedWaterRequirement;

        private decimal totalRoadLengthToBeCut;

        /// <summary>
        /// This is the only Specified flag with a backing field and a SetProperty setter. Every
        /// other XxxSpecified member is a plain auto-property.
        /// </summary>
        private bool acceptedWaterRequirementSpecified;

        private decimal acceptedPlotAreaInYards;

        private decimal acceptedPlotAreaInSqMtrs;

        private string acceptedCategoryCode = string.Empty;

        private decimal acceptedTotalPlinthArea;

        private int acceptedNoOfFlats;

        private int acceptedNoOfFloors;

        private string acceptedSewerageSizeCode = string.Empty;

        private string acceptedWaterSizeCode = string.Empty;

        private string waterMainSizeCode = string.Empty;

        private string sewerageMainSizeCode = string.Empty;

        private string wsPipeTypeCode = string.Empty;

        private string ssPipeTypeCode = string.Empty;

        private decimal ccRoad;

        private decimal btRoad;

        private decimal ordinaryRoad;

        /// <summary>
        /// These flags are held as int rather than bool, and the setters do no range check, so any
        /// integer is accepted and stored as given.
        /// </summary>
        private int isConstructionBefore2006;

        private int isImprovementRequired;

        private int waterSize;

        private int sewerageSize;

        private int sewerageLength;

        private decimal approximateWaterCost;

        private decimal approximateSewerageCost;

        private string sectionCode = string.Empty;

        private string docketCode = string.Empty;

        private string tariffCategoryCode = string.Empty;

        private int isConnectionOutsideGHMC;

        private int midChargesApplAreaCode;

        private string sewTariffCategoryCode = string.Empty;

        private int noOfRoomsOrBeds;

        private string approvedBy = string.Empty;

        private string approveDesignation = string.Empty;

        private string approveEmpId = string.Empty;

        private int approvalStatus;

        private int isForwardToDGM;

        private string remarks = string.Empty;

        public string FileNumber
        {
            get
            {
                return this.fileNumber;
            }
            set
            {
                // Every backed property follows this shape: the getter returns the field, and the
                // setter passes the field by reference to SetProperty, which is responsible for
                // storing the new value.
                this.SetProperty(ref this.fileNumber, value);
            }
        }

        public string SchemaCode
        {
            get
            {
                return this.schemaCode;
            }
            set
            {
                this.SetProperty(ref this.schemaCode, value);
            }
        }

        /// <summary>
        /// Paired with AcceptedWaterRequirementSpecified below. Under the Specified convention that
        /// XmlSerializer and Json.NET recognise, a false flag means the paired value is left out
        /// when the object is serialized.
        /// </summary>
        public decimal AcceptedWaterRequirement
        {
            get
            {
                return this.acceptedWaterRequirement;
            }
            set
            {
                this.SetProperty(ref this.acceptedWaterRequirement, value);
            }
        }

        /// <summary>
        /// Has no Specified partner, so a serializer following the Specified convention always
        /// writes it, including when it is 0.
        /// </summary>
        public decimal TotalRoadLengthToBeCut
        {
            get
            {
                return this.totalRoadLengthToBeCut;
            }
            set
            {
                this.SetProperty(ref this.totalRoadLengthToBeCut, value);
            }
        }

        public bool AcceptedWaterRequirementSpecified
        {
            get
            {
                return this.acceptedWaterRequirementSpecified;
            }
            set
            {
                this.SetProperty(ref this.acceptedWaterRequirementSpecified, value);
            }
        }

        public decimal AcceptedPlotAreaInYards
        {
            get
            {
                return this.acceptedPlotAreaInYards;
            }
            set
            {
                this.SetProperty(ref this.acceptedPlotAreaInYards, value);
            }
        }

        /// <summary>
        /// Auto-property that defaults to false. Under the Specified convention, setting
        /// AcceptedPlotAreaInYards to 250 while leaving this false still leaves the area out of the
        /// output. Each value and its flag must be set together.
        /// </summary>
        public bool AcceptedPlotAreaInYardsSpecified { get; set; }

        public decimal AcceptedPlotAreaInSqMtrs
        {
            get
            {
                return this.acceptedPlotAreaInSqMtrs;
            }
            set
            {
                this.SetProperty(ref this.acceptedPlotAreaInSqMtrs, value);
            }
        }

        public bool AcceptedPlotAreaInSqMtrsSpecified { get; set; }

        /// <summary>
        /// Holds a code value only. The related AcceptedCategory object further down is separate
        /// and is not looked up or updated when this changes.
        /// </summary>
        public string AcceptedCategoryCode
        {
            get
            {
                return this.acceptedCategoryCode;
            }
            set
            {
                this.SetProperty(ref this.acceptedCategoryCode, value);
            }
        }

        public decimal AcceptedTotalPlinthArea
        {
            get
            {
                return this.acceptedTotalPlinthArea;
            }
            set
            {
                this.SetProperty(ref this.acceptedTotalPlinthArea, value);
            }
        }

        public bool AcceptedTotalPlinthAreaSpecified { get; set; }

        public int AcceptedNoOfFlats
        {
            get
            {
                return this.acceptedNoOfFlats;
            }
            set
            {
                this.SetProperty(ref this.acceptedNoOfFlats, value);
            }
        }

        public bool AcceptedNoOfFlatsSpecified { get; set; }

        public int AcceptedNoOfFloors
        {
            get
            {
                return this.acceptedNoOfFloors;
            }
            set
            {
                this.SetProperty(ref this.acceptedNoOfFloors, value);
            }
        }

        public bool AcceptedNoOfFloorsSpecified { get; set; }

        /// <summary>
        /// The size and pipe-type codes here have counterpart object properties at the end of the
        /// class, and those counterparts are assigned independently of these strings.
        /// </summary>
        public string AcceptedSewerageSizeCode
        {
            get
            {
                return this.acceptedSewerageSizeCode;
            }
            set
            {
                this.SetProperty(ref this.acceptedSewerageSizeCode, value);
            }
        }

        public string AcceptedWaterSizeCode
        {
            get
            {
                return this.acceptedWaterSizeCode;
            }
            set
            {
                this.SetProperty(ref this.acceptedWaterSizeCode, value);
            }
        }

        public string WaterMainSizeCode
        {
            get
            {
                return this.waterMainSizeCode;
            }
            set
            {
                this.SetProperty(ref this.waterMainSizeCode, value);
            }
        }

        public string SewerageMainSizeCode
        {
            get
            {
                return this.sewerageMainSizeCode;
            }
            set
            {
                this.SetProperty(ref this.sewerageMainSizeCode, value);
            }
        }

        public string WSPipeTypeCode
        {
            get
            {
                return this.wsPipeTypeCode;
            }
            set
            {
                this.SetProperty(ref this.wsPipeTypeCode, value);
            }
        }

        public string SSPipeTypeCode
        {
            get
            {
                return this.ssPipeTypeCode;
            }
            set
            {
                this.SetProperty(ref this.ssPipeTypeCode, value);
            }
        }

        /// <summary>
        /// CCRoad, BTRoad and OrdinaryRoad are separate decimal lengths. TotalRoadLengthToBeCut is
        /// not computed from them, so a caller that wants a total must set it directly.
        /// </summary>
        public decimal CCRoad
        {
            get
            {
                return this.ccRoad;
            }
            set
            {
                this.SetProperty(ref this.ccRoad, value);
            }
        }

        /// <summary>
        /// For example, after CCRoad is set to 40 with this flag still false, a serializer
        /// following the Specified convention omits CCRoad even though the field holds 40.
        /// </summary>
        public bool CCRoadSpecified { get; set; }

        public decimal BTRoad
        {
            get
            {
                return this.btRoad;
            }
            set
            {
                this.SetProperty(ref this.btRoad, value);
            }
        }

        public bool BTRoadSpecified { get; set; }

        public decimal OrdinaryRoad
        {
            get
            {
                return this.ordinaryRoad;
            }
            set
            {
                this.SetProperty(ref this.ordinaryRoad, value);
            }
        }

        public bool OrdinaryRoadSpecified { get; set; }

        /// <summary>
        /// Int flag with its own Specified partner. The setter does not set that partner, so
        /// callers must set both.
        /// </summary>
        public int IsConstructionBefore2006
        {
            get
            {
                return this.isConstructionBefore2006;
            }
            set
            {
                this.SetProperty(ref this.isConstructionBefore2006, value);
            }
        }

        public bool IsConstructionBefore2006Specified { get; set; }

        public int IsImprovementRequired
        {
            get
            {
                return this.isImprovementRequired;
            }
            set
            {
                this.SetProperty(ref this.isImprovementRequired, value);
            }
        }

        public bool IsImprovementRequiredSpecified { get; set; }

        public int WaterSize
        {
            get
            {
                return this.waterSize;
            }
            set
            {
                this.SetProperty(ref this.waterSize, value);
            }
        }

        public bool WaterSizeSpecified { get; set; }

        public int SewerageSize
        {
            get
            {
                return this.sewerageSize;
            }
            set
            {
                this.SetProperty(ref this.sewerageSize, value);
            }
        }

        public bool SewerageSizeSpecified { get; set; }

        /// <summary>
        /// Unlike SewerageLength, this has no backing field and does not go through SetProperty, so
        /// assigning it bypasses the base-class handling the other sizing values get.
        /// </summary>
        public int WaterLength { get; set; }

        public bool WaterLengthSpecified { get; set; }

        public int SewerageLength
        {
            get
            {
                return this.sewerageLength;
            }
            set
            {
                this.SetProperty(ref this.sewerageLength, value);
            }
        }

        public bool SewerageLengthSpecified { get; set; }

        /// <summary>
        /// The approximate costs are stored exactly as assigned. No code here derives them from the
        /// sizes, lengths or road values.
        /// </summary>
        public decimal ApproximateWaterCost
        {
            get
            {
                return this.approximateWaterCost;
            }
            set
            {
                this.SetProperty(ref this.approximateWaterCost, value);
            }
        }

        public bool ApproximateWaterCostSpecified { get; set; }

        public decimal ApproximateSewerageCost
        {
            get
            {
                return this.approximateSewerageCost;
            }
            set
            {
                this.SetProperty(ref this.approximateSewerageCost, value);
            }
        }

        public bool ApproximateSewerageCostSpecified { get; set; }

        /// <summary>
        /// String codes such as this one have no Specified partner, so under that convention they
        /// are always written, even when empty.
        /// </summary>
        public string SectionCode
        {
            get
            {
                return this.sectionCode;
            }
            set
            {
                this.SetProperty(ref this.sectionCode, value);
            }
        }

        public string DocketCode
        {
            get
            {
                return this.docketCode;
            }
            set
            {
                this.SetProperty(ref this.docketCode, value);
            }
        }

        /// <summary>
        /// TariffCategoryCode and SewTariffCategoryCode are independent strings paired with the
        /// TariffCategory and SewTariffCategory objects below. Changing one side does not change
        /// the other.
        /// </summary>
        public string TariffCategoryCode
        {
            get
            {
                return this.tariffCategoryCode;
            }
            set
            {
                this.SetProperty(ref this.tariffCategoryCode, value);
            }
        }

        public int IsConnectionOutsideGHMC
        {
            get
            {
                return this.isConnectionOutsideGHMC;
            }
            set
            {
                this.SetProperty(ref this.isConnectionOutsideGHMC, value);
            }
        }

        public bool IsConnectionOutsideGHMCSpecified { get; set; }

        /// <summary>
        /// Int code paired with the MIDChargesApplArea object near the end. As with the other
        /// pairs, the two are set separately.
        /// </summary>
        public int MIDChargesApplAreaCode
        {
            get
            {
                return this.midChargesApplAreaCode;
            }
            set
            {
                this.SetProperty(ref this.midChargesApplAreaCode, value);
            }
        }

        public bool MIDChargesApplAreaCodeSpecified { get; set; }

        public string SewTariffCategoryCode
        {
            get
            {
                return this.sewTariffCategoryCode;
            }
            set
            {
                this.SetProperty(ref this.sewTariffCategoryCode, value);
            }
        }

        public int NoOfRoomsOrBeds
        {
            get
            {
                return this.noOfRoomsOrBeds;
            }
            set
            {
                this.SetProperty(ref this.noOfRoomsOrBeds, value);
            }
        }

        public bool NoOfRoomsOrBedsSpecified { get; set; }

        /// <summary>
        /// ApprovedBy, ApproveDesignation and ApproveEmpId are free strings with no validation.
        /// Their defaults are empty, not null.
        /// </summary>
        public string ApprovedBy
        {
            get
            {
                return this.approvedBy;
            }
            set
            {
                this.SetProperty(ref this.approvedBy, value);
            }
        }

        public string ApproveDesignation
        {
            get
            {
                return this.approveDesignation;
            }
            set
            {
                this.SetProperty(ref this.approveDesignation, value);
            }
        }

        public string ApproveEmpId
        {
            get
            {
                return this.approveEmpId;
            }
            set
            {
                this.SetProperty(ref this.approveEmpId, value);
            }
        }

        /// <summary>
        /// Held as an int with no range check. Its Specified flag below decides, under the
        /// convention, whether a 0 status is written at all.
        /// </summary>
        public int ApprovalStatus
        {
            get
            {
                return this.approvalStatus;
            }
            set
            {
                this.SetProperty(ref this.approvalStatus, value);
            }
        }

        public bool ApprovalStatusSpecified { get; set; }

        public int IsForwardToDGM
        {
            get
            {
                return this.isForwardToDGM;
            }
            set
            {
                this.SetProperty(ref this.isForwardToDGM, value);
            }
        }

        public bool IsForwardToDGMSpecified { get; set; }

        /// <summary>
        /// Free-text string that starts empty. The setter applies no length or content limit.
        /// </summary>
        public string Remarks
        {
            get
            {
                return this.remarks;
            }
            set
            {
                this.SetProperty(ref this.remarks, value);
            }
        }

        /// <summary>
        /// Object counterpart of SchemaCode. It starts null and is not filled from the code by
        /// anything in this class.
        /// </summary>
        public Schema Scheme { get; set; }

        /// <summary>
        /// AcceptedWaterSize, WaterMainSize and SewerageMainSize share the WaterSize type, while
        /// AcceptedSewerageSize uses SewerageSize. Each starts null until assigned.
        /// </summary>
        public WaterSize AcceptedWaterSize { get; set; }

        public ConnectionCategory AcceptedCategory { get; set; }

        public WaterSize WaterMainSize { get; set; }

        /// <summary>
        /// Named with an Id suffix but typed as a PipeType object. It pairs with the WSPipeTypeCode
        /// string, and the two are set independently.
        /// </summary>
        public PipeType WSPipeTypeId { get; set; }

        public SewerageSize AcceptedSewerageSize { get; set; }

        public WaterSize SewerageMainSize { get; set; }

        public PipeType SSPipeTypeId { get; set; }

        /// <summary>
        /// TariffCategory and SewTariffCategory use different types and are not derived from their
        /// code strings. Callers must assign them alongside the codes.
        /// </summary>
        public RBSTariffCategories TariffCategory { get; set; }

        public MIDChargesApplicableArea MIDChargesApplArea { get; set; }

        public RBSSewerageTariffCategories SewTariffCategory { get; set; }

        /// <summary>
        /// Object counterpart of DocketCode. Like the other references here, it is a plain
        /// auto-property that starts null and does not go through SetProperty.
        /// </summary>
        public Docket Docket { get; set; }

    }
}
