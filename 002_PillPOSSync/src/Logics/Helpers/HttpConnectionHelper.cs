/*
 * Each call reads the API address from AppSettings afresh and returns a new JSON-only HttpClient;
 * the static field keeps only the last address read.
 */
namespace Pill.POS.Sync.Logics.Helpers
{
    using System;
    using System.Net.Http;
    using System.Net.Http.Headers;

    public static class HttpConnectionHelper
    {
        private static string _apiAddress;

        public static HttpClient GetHttpClient()
        {
            _apiAddress = AppSettings.APIClientAddress;

            // Throws if the configured address is null or not an absolute URI.
            var client = new HttpClient
            {
                BaseAddress = new Uri(_apiAddress),
            };

            client.DefaultRequestHeaders.Accept.Clear();

            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            return client;
        }
    }
}
