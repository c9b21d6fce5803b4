// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
using System;
using System.Net.Http;

namespace Dymbrary.Utils
{
    public static class Common
    {
        /// <summary>
        /// The address asked by CheckForInternetConnection.
        /// </summary>
        public static string ConnectivityCheckUrl { get; set; } = "http://www.msftconnecttest.com/connecttest.txt";

        /// <summary>
        /// True when ConnectivityCheckUrl answers within three seconds.
        /// </summary>
        public static bool CheckForInternetConnection()
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) })
                using (var response = client.GetAsync(ConnectivityCheckUrl).GetAwaiter().GetResult())
                {
                    return response.IsSuccessStatusCode;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC.
        /// </summary>
        public static long UnixTimeNow()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
