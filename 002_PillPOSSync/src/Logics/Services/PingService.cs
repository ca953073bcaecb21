/*
 * Checks that the sync server is reachable and that the local clock agrees with the server's.
 * Syncronize tags the shared syncResult with the group and runs InternalGet. InternalGet requests
 * the server's current time, parses it and compares it with local time. A failed request throws,
 * and Syncronize turns that into a failed result with the error appended. The row-version and
 * write hooks of the base class are not supported here because nothing is stored.
 */
namespace Pill.POS.Sync.Logics.Services
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Runtime.CompilerServices;
    using Abstracts;
    using Helpers;
    using Managers;
    using Managers.Models;
    using Newtonsoft.Json;

    public class PingService : BaseSyncService<DateTime>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PingService(string token) : base(token)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                this.syncResult.Group = syncGroup;
                this.syncResult.ServiceType = "Синхронизация начальных объектов - начало\r\n";
                return this.InternalGet();
            }
            catch (Exception ex)
            {
                this.syncResult.IsSuccess = false;
                this.syncResult.Message?.AppendLine("Ошибка проверки связи: " + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("Ошибка проверки связи: " + ExceptionHelper.GetErrorMessage(ex));
                return this.syncResult;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override SyncResult InternalGet()
        {
            var syncResponse = this.GetRequestToApi("ping/now");
            var responseContent = syncResponse.Content.ReadAsStringAsync().Result;
            if (!syncResponse.IsSuccessStatusCode)
            {
                this.syncResult.IsSuccess = false;
                this.syncResult.Message?.AppendLine(string.Format("Ошибка связи: StatusCode: {0}", syncResponse.StatusCode) + "\r\n" + responseContent);
                throw new Exception(string.Format("Ошибка связи: StatusCode: {0}", syncResponse.StatusCode) + "\r\n" + responseContent);
            }

            this.syncResult.Message?.AppendLine("Связь с сервером есть");
            var serverDate = JsonConvert.DeserializeObject<DateTime>(responseContent);
            var localDate = DateTime.Now;
            // The absolute difference counts either clock being ahead. Server 12:00 and local
            // 12:15 gives 15 minutes and fails, while exactly 10 minutes still passes because only
            // values above 10 fail.
            var minuteDiff = Math.Abs((serverDate - localDate).TotalMinutes);

            // A large drift only marks the result failed and logs it; nothing is thrown. On the
            // success path IsSuccess is left as it was rather than set to true.
            if (minuteDiff > 10)
            {
                this.syncResult.IsSuccess = false;
                this.syncResult.Message.AppendLine("Ошибка проверки связи: разница во времени на клиенте с сервером больше 10 минут, синхронизация невозможна");
                SyncLogManager.Error("Ошибка проверки связи: разница во времени на клиенте с сервером больше 10 минут, синхронизация невозможна");
            }

            return this.syncResult;
        }

        protected override long GetMaxRowVersion()
        {
            throw new NotSupportedException();
        }

        protected override void InsertOrUpdateObjects(IEnumerable<DateTime> objects)
        {
            throw new NotSupportedException();
        }
    }
}
