/*
 * Restores CheckOFD rows from the server into the local database, paging on GcRecord. Restore sets
 * the service type and runs GetAndInsertObjects, and it converts any exception into a failed
 * _syncResult. Each pass reads the local highest GcRecord with GetMaxValue, requests rows for it,
 * and passes a non-empty list to InsertDocument, which upserts the rows one at a time. An empty
 * reply stops the loop. Because InsertDocument upserts, receiving a CheckOFDGuid again overwrites
 * the stored row instead of adding a second one.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Enums;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Abstracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net.Http;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Documents;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.Documents
{
    public class RestoreDocumentCheckOFD : BaseRestoreService<DocumentCheckOFD>, IRestoreService
    {
        public RestoreDocumentCheckOFD(string token) : base(token)
        {
        }

        /// <summary>
        /// Returns _syncResult in every handled case, so a thrown HTTP failure or database error
        /// reaches the caller as IsSuccess false plus the error text.
        /// </summary>
        public SyncResult Restore()
        {
            try
            {
                _syncResult.ServiceType = ServicesTypes.GetCheckOFDByGuid;
                return GetAndInsertObjects();
            }
            catch (Exception exception)
            {
                _syncResult.IsSuccess = false;
                _syncResult.Message?.AppendLine("خطا در ترمیم : " + ExceptionHelper.GetErrorMessage(exception));
                SyncLogManager.Error("خطا در ترمیم : " + ExceptionHelper.GetErrorMessage(exception));
                return _syncResult;
            }
        }

        public override SyncResult GetAndInsertObjects()
        {
            bool continueChek;
            // Repeats until the server sends an empty list, so each pass relies on the upserted
            // rows raising the local maximum GcRecord used for the next request.
            do
            {
                var maxId = GetMaxValue();

                var response =
                    GetObjectsFromApi($"/api/restore/GetCheckOFDByGuidFormServer?gcRecord={maxId}");

                // The status code and body are appended to the message and then thrown, so
                // Restore's catch adds a second error line after them.
                if (!response.IsSuccessStatusCode)
                {
                    _syncResult.IsSuccess = false;
                    _syncResult.Message?.AppendLine($"GetCheckOFDByGuidFormServer دایرکتوری با   {response.StatusCode}" +
                                                    Environment.NewLine +
                                                    response.Content.ReadAsStringAsync().Result);

                    throw new Exception($"GetCheckOFDByGuidFormServer دایرکتوری با   {response.StatusCode}" +
                                        Environment.NewLine +
                                        response.Content.ReadAsStringAsync().Result);
                }

                var documentCheckOFDS =
                    JsonConvert.DeserializeObject<List<DocumentCheckOFD>>(response.Content.ReadAsStringAsync()
                        .Result);

                continueChek = documentCheckOFDS.Count > 0;

                SyncLogManager.Info($"آخرین MaxGc در جدول DocumentReturnToSupplierOrder {maxId} و تعداد رکورد های بدست آمده {documentCheckOFDS.Count} می باشد");
                _syncResult.Message?.AppendLine($"آخرین MaxGc در جدول DocumentReturnToSupplierOrder {maxId} و تعداد رکورد های بدست آمده {documentCheckOFDS.Count} می باشد");

                if (documentCheckOFDS.Count > 0)
                {
                    InsertDocument(documentCheckOFDS);
                }
            }
            while (continueChek);

            return _syncResult;
        }

        public override long GetMaxValue()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // The GcRecord is read as int and widened to the long return type. An empty table
                // yields 0, which becomes the first gcRecord query value.
                return connection.QueryFirstOrDefault<int>("select top(1) GcRecord from CheckOFD order by GcRecord desc");
            }
        }


        /// <summary>
        /// GetAndInsertObjects calls this directly instead of an InsertObjects override. One
        /// connection serves the whole batch, and each row runs its own statement with no shared
        /// transaction, so rows written before a failing one stay written.
        /// </summary>
        public void InsertDocument(List<DocumentCheckOFD> objects)
        {
            SyncLogManager.Info($"شروع ورج رکوردهای جدول : CheckOFD");
            _syncResult.Message?.AppendLine($"شروع ورج رکوردهای جدول : CheckOFD");
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (var documentCheckOFD in objects)
                {
                    // The UPDATE matches on CheckOFDGuid, and the row is inserted only when that
                    // UPDATE touched no row (@@ROWCOUNT = 0). For example, a guid already stored
                    // has its BillStamp, PaymentType, OFD, Tin, PosIdenure and GcRecord replaced,
                    // while a new guid is inserted with all seven columns.
                    connection.Execute(
                        @"UPDATE [dbo].[CheckOFD]
                        SET [CheckOFDGuid] = @CheckOFDGuid,
                          [BillStamp] = @BillStamp,
                         [PaymentType] = @PaymentType
                        ,[OFD] = @OFD
                        ,[Tin] = @Tin
                       ,[PosIdenure] = @PosIdenure,
                        [GcRecord] = @GcRecord
                    WHERE [CheckOFDGuid] = @CheckOFDGuid;

                    IF @@ROWCOUNT = 0
                    BEGIN
                        INSERT INTO [dbo].[CheckOFD] ([CheckOFDGuid],[BillStamp],[PaymentType],[OFD],[Tin],[PosIdenure],[GcRecord])
                      VALUES(@CheckOFDGuid,@BillStamp,@PaymentType,@OFD,@Tin,@PosIdenure,@GcRecord)
                    END
                    ", documentCheckOFD);
                }
            }
        }
    }
}
