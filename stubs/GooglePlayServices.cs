// Stand-in for Google Play services' check: it answers the device's status, which tests may set.
using Android.Content;
using System.Collections.Generic;

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
    }

    public class GoogleApiAvailability
    {
        private static readonly Dictionary<int, string> resolviveis = new Dictionary<int, string>
        {
            { 1, "SERVICE_MISSING" }, { 2, "SERVICE_VERSION_UPDATE_REQUIRED" }, { 3, "SERVICE_DISABLED" }, { 9, "SERVICE_INVALID" }
        };

        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();
        public int Status { get; set; } = ConnectionResult.Success;

        /// <summary>
        /// The context argument is ignored here.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Context context) => Status;
        public bool IsUserResolvableError(int errorCode) => resolviveis.ContainsKey(errorCode);
        public string GetErrorString(int errorCode) => resolviveis.GetValueOrDefault(errorCode, "UNKNOWN_ERROR_CODE");
    }
}
