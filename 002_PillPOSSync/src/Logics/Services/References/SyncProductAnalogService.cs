/*
 * Pulls product analog records from the server in pages and upserts them into the local
 * ProductAnalog table. Each pass asks a stored procedure for the current maximum row version and
 * requests rows from that version with a fixed limit. It then merges each returned row keyed on
 * ProductId and ProductAnalogId. The loop ends only when the server returns an empty list, and
 * every pass re-reads the version after the previous merge, so paging moves forward by whatever
 * that procedure reports. Any exception ends the run, and Syncronize converts it into a failed
 * result.
 */
namespace Pill.POS.Sync.Logics.Services.References
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using Abstracts;
    using Dapper;
    using Helpers;
    using Managers;
    using Managers.Models;
    using Model.References;
    using Newtonsoft.Json;

    public class SyncProductAnalogService : BaseSyncService<ProductAnalog>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SyncProductAnalogService(string token) : base(token)
        {
        }

        /// <summary>
        /// Returns the shared syncResult in every case instead of throwing. HTTP, JSON and SQL
        /// errors alike are logged and appended to its message. Pages merged before the failure
        /// stay in the table.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                this.syncResult.Group = syncGroup;
                this.syncResult.ServiceType = "Синхронизация аналогов - начало";
                return this.InternalGet();
            }
            catch (Exception ex)
            {
                this.syncResult.IsSuccess = false;
                this.syncResult.Message?.AppendLine("Ошибка синхронизации аналогов: " + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("Ошибка синхронизации аналогов: " + ExceptionHelper.GetErrorMessage(ex));
                return this.syncResult;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override SyncResult InternalGet()
        {
            bool hasRows;
            do
            {
                var maxRowVersion = this.GetMaxRowVersion();
                // With a version of 0 and the configured limit L, the request path becomes
                // productanalog/get?version=0&limit=L.
                var syncResponse = this.GetRequestToApi("productanalog/get?version=" + maxRowVersion + "&limit=" + SyncConstant.DefaultApiGetLimit);
                if (!syncResponse.IsSuccessStatusCode)
                {
                    // The body is read here only to put it into the error message and the thrown
                    // exception.
                    var responseContent = syncResponse.Content.ReadAsStringAsync().Result;
                    this.syncResult.IsSuccess = false;
                    this.syncResult.Message?.AppendLine(string.Format("Ошибка связи: StatusCode: {0}", syncResponse.StatusCode) + "\r\n" + responseContent);
                    throw new Exception(string.Format("Ошибка связи: StatusCode: {0}", syncResponse.StatusCode) + "\r\n" + responseContent);
                }

                // A body of literal null deserializes to a null list, and the Count access below
                // then throws, which Syncronize reports as a failure.
                var result = JsonConvert.DeserializeObject<List<ProductAnalog>>(syncResponse.Content.ReadAsStringAsync().Result);
                hasRows = result.Count > 0;
                SyncLogManager.Info($"Версия {maxRowVersion}, получено {result.Count} записей ");
                this.syncResult.Message?.AppendLine($"Версия {maxRowVersion}, получено {result.Count} записей ");

                if (result.Count > 0)
                {
                    this.InsertOrUpdateObjects(result);
                }

                // Set after every page, including the final empty one, so a completed loop always
                // ends with IsSuccess true.
                this.syncResult.IsSuccess = true;
            }
            while (hasRows);

            return this.syncResult;
        }

        /// <summary>
        /// Dapper's QueryFirstOrDefault gives 0 for a long when the procedure returns no row, so
        /// the request is then sent with version 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override long GetMaxRowVersion()
        {
            using (var db = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                return db.QueryFirstOrDefault<long>("ProductAnalogGetOrInsertMaxRowVersion", commandType: CommandType.StoredProcedure);
            }
        }

        /// <summary>
        /// Opens one connection and runs one MERGE per row, with parameters taken from the row's
        /// properties by name. There is no surrounding transaction, so rows written before a
        /// failing one remain. A matched pair of ProductId and ProductAnalogId has every column
        /// overwritten, including RecordCreateDate, while an unmatched pair is inserted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InsertOrUpdateObjects(IEnumerable<ProductAnalog> objects)
        {
            SyncLogManager.Info($"Запись таблица аналогов - начало");
            this.syncResult.Message?.AppendLine($"Запись таблица аналогов - начало");
            using (var db = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (var row in objects)
                {
                    db.Execute(@" 
                        merge [dbo].[ProductAnalog] t
                        using(values (
                           @ProductId
                           ,@ProductAnalogId
                           ,@UserId
                           ,@Version
                           ,@Comment
                           ,@StatusId
                           ,@RecordCreateDate 
                           ,@RecordUpdateDate
                           ,@DeleteDate
                        ))
                        s(
                           ProductId
                           ,ProductAnalogId
                           ,UserId
                           ,Version
                           ,Comment
                           ,StatusId
                           ,RecordCreateDate 
                           ,RecordUpdateDate
                           ,DeleteDate)
                    
                        on t.ProductId = s.ProductId
                        and t.ProductAnalogId = s.ProductAnalogId
                        when matched then update set
                        ProductId = s.ProductId
                        ,ProductAnalogId = s.ProductAnalogId
                        ,UserId = s.UserId
                        ,Version = s.Version
                        ,Comment = s.Comment
                        ,StatusId = s.StatusId
                        ,RecordCreateDate = s.RecordCreateDate
                        ,RecordUpdateDate = s.RecordUpdateDate
                        ,DeleteDate = s.DeleteDate
                        when not matched then insert 
                        (
                        ProductId
                        ,ProductAnalogId
                        ,UserId
                        ,Version
                        ,Comment
                        ,StatusId
                        ,RecordCreateDate 
                        ,RecordUpdateDate
                        ,DeleteDate)
                        values 
                        (
                         s.ProductId
                        ,s.ProductAnalogId
                        ,s.UserId
                        ,s.Version
                        ,s.Comment
                        ,s.StatusId
                        ,s.RecordCreateDate 
                        ,s.RecordUpdateDate
                        ,s.DeleteDate);
                    ", row);
                }

                // The count is of rows supplied, not rows affected by the merges.
                SyncLogManager.Info(string.Format("Синхронизация таблицы аналогов - записано {0} записей", objects.ToList().Count()));
                // The whole page is serialized into the message, so the message grows with every
                // page received.
                this.syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
