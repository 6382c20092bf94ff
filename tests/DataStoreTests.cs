/*
 * Drives DataStore directly against a local SwcApi process whose address it gets through
 * EVNETEC_API_URL. It covers an OTP round trip, a road cutting charge and a file's connection
 * layout, then checks that a charge request fails once the API is gone.
 */
using System;
using EvneTec.Services;
using Xunit;

namespace EvneTec.Tests
{
    // The DataStore calls that no page makes yet, against the API stand-in.
    public class DataStoreTests
    {
        [Fact]
        public void ConfirmOtp_RoadCuttingCharge_AndConnectionLayout_AnswerFromTheApi()
        {
            using var api = new SwcApi();
            Environment.SetEnvironmentVariable("EVNETEC_API_URL", api.Url);
            var dataStore = new DataStore();
            dataStore.GetOtp("9876543210").Wait();
            var otp = api.Otp("9876543210");
            Assert.True(dataStore.ConfirmOTP("9876543210", otp).Result);
            // Picks whichever of 1111 and 2222 differs from the real OTP, so this check always
            // uses a wrong code.
            Assert.False(dataStore.ConfirmOTP("9876543210", otp == "1111" ? "2222" : "1111").Result);

            // 0.9 * 2200 + 0.6 * 2800 = 1980 + 1680 = 3660, compared to six decimal places.
            Assert.Equal(0.9 * 2200 + 0.6 * 2800, dataStore.GetRoadCuttingCharge(0.9, 0.6, 0).Result, 6);
            var layout = dataStore.GetFeasibilityConnLayoutMobileAppDetails("FN1002").Result;
            Assert.Equal(new[] { 3m, 5m, 2m }, new[] { layout.CCRoadLengthField, layout.BTRoadLengthField, layout.OrdinaryRoadLengthField });

            api.Dispose();
            Assert.ThrowsAny<Exception>(() => dataStore.GetRoadCuttingCharge(0.9, 0.6, 0).Result);
        }
    }
}
