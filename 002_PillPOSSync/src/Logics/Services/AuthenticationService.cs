/*
 * Registers an account with the server by posting the credentials as JSON to the register
 * endpoint, and hands the HTTP response back to the caller. Progress and outcome go to the sync
 * log and into a SyncResult built inside the method. On both success and failure the response body
 * is included in each. A network failure comes back as a ServiceUnavailable response rather than
 * an exception.
 */
namespace Pill.POS.Sync.Logics.Services
{
    using System.Net.Http;
    using System.Net.Http.Formatting;
    using System.Runtime.CompilerServices;
    using Helpers;
    using Managers;
    using Managers.Models;
    using Model.Auth;

    public class AuthenticationService
    {
        /// <summary>
        /// Blocks the calling thread until the post completes. A non-success status is logged as an
        /// error and a success as info, but the response is returned either way, so callers must
        /// check its status code themselves. Only HttpRequestException is caught, so anything else
        /// propagates, including a null credentials argument, which throws at the first log line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HttpResponseMessage Register(Credentials credentials)
        {
            var restClient = HttpConnectionHelper.GetHttpClient();
            // A ServiceUnavailable response is returned if the request fails, so callers see a failed
            // status instead of an exception.
            var response = new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);

            var syncResult = new SyncResult()
            {
                ServiceType = "Регистрация учетной записи: "
            };
            try
            {
                SyncLogManager.Info("Регистрация учетной записи, SAP: " + credentials.SapCode + " - начало");
                syncResult.Message.AppendLine("Регистрация учетной записи, SAP: " + credentials.SapCode + " - начало");

                // GetResult rethrows a network failure as the HttpRequestException caught below.
                response = restClient.PostAsJsonAsync("sapconnector/register", credentials).GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                {
                    SyncLogManager.Error("Регистрация учетной записи:" + response.Content.ReadAsStringAsync().Result);
                    syncResult.IsSuccess = false;
                    syncResult.Message.AppendLine("Регистрация учетной записи:" + response.Content.ReadAsStringAsync().Result);
                }
                else
                {
                    SyncLogManager.Info("Регистрация учетной записи:" + response.Content.ReadAsStringAsync().Result);
                    syncResult.IsSuccess = true;
                    syncResult.Message.AppendLine("Регистрация учетной записи:" + response.Content.ReadAsStringAsync().Result);
                }

                return response;
            }
            catch (HttpRequestException e)
            {
                SyncLogManager.Error("Регистрация учетной записи - ошибка: " + ExceptionHelper.GetErrorMessage(e));
                syncResult.IsSuccess = false;
                syncResult.Message.AppendLine("Регистрация учетной записи - ошибка: " + ExceptionHelper.GetErrorMessage(e));
                // Here response still holds the ServiceUnavailable value set before the post,
                // because the assignment from the post never happened.
                return response;
            }
        }
    }
}
