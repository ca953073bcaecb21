/*
 * Brings additional barcodes for product units down from the server page by page and upserts them
 * into the local ProductUnitAdditionalBarcode table. A stored procedure supplies the highest row
 * version held locally, that version and the default limit form the request, and each returned row
 * is merged on Barcode alone. Paging repeats until an empty list comes back, re-reading the
 * version after every merge, so the run advances only as far as that procedure's answer moves.
 * Syncronize catches any exception from this chain and reports it through the shared syncResult.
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

    public class SyncProductUnitAdditionalBarcodeService : BaseSyncService<ProductUnitAdditionalBarcode>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SyncProductUnitAdditionalBarcodeService(string token) : base(token)
        {
        }

        /// <summary>
        /// Never throws to the caller. Failures of the request, the JSON parse or the database are
        /// logged, appended to the result message, and returned as a failed result, with pages
        /// already merged left in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                this.syncResult.Group = syncGroup;
                this.syncResult.ServiceType = "Синхронизация ШК единиц измерения - начало";
                return this.InternalGet();
            }
            catch (Exception ex)
            {
                this.syncResult.IsSuccess = false;
                this.syncResult.Message?.AppendLine("Ошибка синхронизации ШК единиц измерения: " + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("Ошибка синхронизации ШК единиц измерения: " + ExceptionHelper.GetErrorMessage(ex));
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
                // For example, version 500 with limit L yields
                // productunitadditionalbarcode/get?version=500&limit=L.
                var syncResponse = this.GetRequestToApi("productunitadditionalbarcode/get?version=" + maxRowVersion + "&limit=" + SyncConstant.DefaultApiGetLimit);
                if (!syncResponse.IsSuccessStatusCode)
                {
                    // Read only on failure, to carry the server's body into the message and the
                    // exception.
                    var responseContent = syncResponse.Content.ReadAsStringAsync().Result;
                    this.syncResult.IsSuccess = false;
                    this.syncResult.Message?.AppendLine(string.Format("Ошибка связи: StatusCode: {0}", syncResponse.StatusCode) + "\r\n" + responseContent);
                    throw new Exception(string.Format("Ошибка связи: StatusCode: {0}", syncResponse.StatusCode) + "\r\n" + responseContent);
                }

                // If the body is the JSON literal null, the list is null and Count throws, ending
                // the run through Syncronize's handler.
                var result = JsonConvert.DeserializeObject<List<ProductUnitAdditionalBarcode>>(syncResponse.Content.ReadAsStringAsync().Result);
                hasRows = result.Count > 0;
                SyncLogManager.Info($"Версия {maxRowVersion}, получено {result.Count} записей ");
                this.syncResult.Message?.AppendLine($"Версия {maxRowVersion}, получено {result.Count} записей ");

                // An empty page writes nothing and, with hasRows false, is the last pass.
                if (result.Count > 0)
                {
                    this.InsertOrUpdateObjects(result);
                }

                // Reset to true after each successful page, so the final empty page leaves the
                // result marked successful.
                this.syncResult.IsSuccess = true;
            }
            while (hasRows);

            return this.syncResult;
        }

        /// <summary>
        /// When the procedure yields no row, QueryFirstOrDefault returns 0 for long and the next
        /// request starts at version 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override long GetMaxRowVersion()
        {
            using (var db = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                return db.QueryFirstOrDefault<long>("ProductUnitAdditionalBarcodeGetMaxRowVersionOrInsert", commandType: CommandType.StoredProcedure);
            }
        }

        /// <summary>
        /// Uses a single connection and executes a separate MERGE for each row, binding the
        /// @-parameters to the row's properties of the same names. Because the match is on Barcode
        /// only, a barcode that comes back with a different ProductId or ProductUnitId updates the
        /// existing row to point at them instead of adding a second row. All columns,
        /// RecordCreateDate included, are overwritten on a match. With no transaction, earlier rows
        /// stay written if a later one fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InsertOrUpdateObjects(IEnumerable<ProductUnitAdditionalBarcode> objects)
        {
            SyncLogManager.Info($"Запись таблица доп. штрихкодов единиц товара - начало");
            this.syncResult.Message?.AppendLine($"Запись таблица доп. штрихкодов единиц товара - начало");
            using (var db = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (var row in objects)
                {
                    db.Execute(@"
                    merge [dbo].[ProductUnitAdditionalBarcode] t
                    using(values(
                         @Barcode
                         ,@ProductId
                         ,@ProductUnitId
                         ,@Version
                         ,@StatusId
                         ,@UserId
                         ,@RecordCreateDate
                         ,@RecordUpdateDate
                         ,@DeleteDate
                    ))
                    s(
                         Barcode
                         ,ProductId
                         ,ProductUnitId
                         ,Version
                         ,StatusId
                         ,UserId
                         ,RecordCreateDate
                         ,RecordUpdateDate
                         ,DeleteDate)

                        on t.Barcode = s.Barcode
    
                        when matched then update set
                         Barcode = s.Barcode
                         ,ProductId = s.ProductId
                         ,ProductUnitId = s.ProductUnitId
                         ,Version = s.Version
                         ,StatusId = s.StatusId
                         ,UserId = s.UserId
                         ,RecordCreateDate = s.RecordCreateDate
                         ,RecordUpdateDate = s.RecordUpdateDate
                         ,DeleteDate = s.DeleteDate
                        when not matched then insert
                        (
                         Barcode
                         ,ProductId
                         ,ProductUnitId
                         ,Version
                         ,StatusId
                         ,UserId
                         ,RecordCreateDate
                         ,RecordUpdateDate
                         ,DeleteDate
                        )
                        values
                        (
                         s.Barcode
                         ,s.ProductId
                         ,s.ProductUnitId
                         ,s.Version
                         ,s.StatusId
                         ,s.UserId
                         ,s.RecordCreateDate
                         ,s.RecordUpdateDate
                         ,s.DeleteDate
                         );
                    ", row);
                }

                // Counts rows supplied to the method, not rows changed by the MERGE statements.
                SyncLogManager.Info(string.Format("Синхронизация таблицы доп. штрихкодов единиц товара - записано {0} записей", objects.ToList().Count()));
                // Appends the entire page as JSON, so the message size grows with the number of
                // rows synced.
                this.syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
