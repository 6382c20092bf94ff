/*
 * A size lookup record with a code and a description whose setters go through SetProperty.
 * IDataStore returns it for water main sizes, category-wise water sizes and sewerage main sizes.
 * Writing the public fields directly skips SetProperty.
 */
using Xamarin.Forms.Internals;

namespace EvneTec.Models
{
    [Preserve(AllMembers = true)]
    public class WaterSize : BaseDataObject
    {
        public string codeField;

        public string descriptionField;

        public string Code
        {
            get
            {
                return codeField;
            }
            set
            {
                SetProperty(ref codeField, value, "Code");
            }
        }

        public string Description
        {
            get
            {
                return descriptionField;
            }
            set
            {
                SetProperty(ref descriptionField, value, "Description");
            }
        }
    }
}
