namespace Pill.POS.Sync.Logics.Managers
{
    using System;
    using System.Net.Http;
    using Helpers;
    using Newtonsoft.Json;
    using Services;

    /// <summary>
    /// Signs in at the head office with the stored credentials and returns the bearer token that
    /// every service sends. A refused sign-in throws.
    /// </summary>
    public static class TokenManager
    {
        public static string GetToken()
        {
            var credentials = new CredentialsService().GetCredentials();
            var response = HttpConnectionHelper.GetHttpClient().PostAsJsonAsync("sapconnector/token", credentials).Result;
            var content = response.Content.ReadAsStringAsync().Result;
            if (!response.IsSuccessStatusCode)
                throw new Exception($"Не удалось получить токен: {response.StatusCode} {content}");

            return JsonConvert.DeserializeObject<string>(content);
        }
    }
}
