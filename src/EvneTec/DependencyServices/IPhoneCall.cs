/*
 * Declares a platform hook that places a call to a given mobile number.
 */
namespace EvneTec.Helpers
{
    public interface IPhoneCall
    {
        void MakeQuickCall(string mobileNumber);
    }
}
