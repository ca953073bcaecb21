/*
 * Pulls fiscal shift report records from the remote API in batches and appends them to the local
 * DocumentShiftOFD table. Restore tags the shared sync result and runs GetAndInsertObjects. That
 * method repeatedly reads the local high-water mark through GetMaxValue, requests records after
 * that mark, and hands each non-empty batch to InsertObjects. The loop stops on the first empty
 * batch. An HTTP failure or database error is thrown, and Restore turns it into a failed result
 * instead of an exception. The same _syncResult collects progress text across all passes.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Documents;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Abstracts;
using Pill.POS.Sync.Logics.Helpers;
using System.Data.SqlClient;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.Documents
{
    public class RestoreDocumentShiftOFD : BaseRestoreService<DocumentShiftOFD>, IRestoreService
    {
        
        public RestoreDocumentShiftOFD(string token) : base(token)
        {
        }

        /// <summary>
        /// Entry point: callers get a result object whether or not an error occurs. Exceptions from
        /// fetching or inserting are caught here and recorded as IsSuccess = false, with the error
        /// text written to both the result message and the log.
        /// </summary>
        public SyncResult Restore()
        {
            try
            {
                _syncResult.ServiceType = SyncStatics.DocumentShiftOFDService;
                return GetAndInsertObjects();
            }

            catch (Exception ex)
            {
                _syncResult.IsSuccess = false;
                _syncResult.Message?.AppendLine("Fiskal hesabatlar sinxronizasiyası zamanı xəta baş verdi: " +
                                                ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("Fiskal hesabatlar sinxronizasiyası zamanı xəta baş verdi: " +
                                     ExceptionHelper.GetErrorMessage(ex));
                return _syncResult;
            }
        }

        public override SyncResult GetAndInsertObjects()
        {

            bool loop;
            // The mark is read again at the top of each pass, after the previous batch was
            // inserted, so every request is built from what is now in the local table; only an
            // empty response ends the loop.
            do
            {
                var maxRowVersion = GetMaxValue();
                // Example: if GetMaxValue returns 1500, the endpoint template is formatted with
                // 1500 as its only argument.
                var result = GetObjectsFromApi(string.Format(EndPoints.DocumentShiftOFD, maxRowVersion));

                if (!result.IsSuccessStatusCode)
                {
                    _syncResult.IsSuccess = false;
                    _syncResult.Message?.AppendLine($@"Fiskal hesabatları əldə edərkən xəta baş verdi: {result.StatusCode}" +
                                                    Environment.NewLine + result.Content.ReadAsStringAsync().Result);
                    
                    // The throw leaves the loop at once; Restore catches it and appends its own
                    // line with the error text, so the failure appears in the result message
                    // twice.
                    throw new Exception($@"Fiskal hesabatları əldə edərkən xəta baş verdi: {result.StatusCode}" +
                                                    Environment.NewLine + result.Content.ReadAsStringAsync().Result);
                }

                var data = JsonConvert.DeserializeObject<List<DocumentShiftOFD>>(result.Content.ReadAsStringAsync().Result);
                loop = data.Count > 0;

                // Each pass logs the mark that was sent next to the number of records received,
                // for example "1500 | 200", and the last line of a run shows a count of 0.
                SyncLogManager.Info($@"Fiskal hesabatlar - Qəbul edilən nəticələrin sayı: {maxRowVersion} | {data.Count}");
                _syncResult.Message?.AppendLine($@"Fiskal hesabatlar - Qəbul edilən nəticələrin sayı: {maxRowVersion} | {data.Count}");

                if (data.Count > 0)
                {
                    InsertObjects(data);
                }
            } while (loop);

            return _syncResult;
        }

        public override long GetMaxValue()
        {
            using (var connection =
                new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // No command type is passed, so Dapper sends the procedure name as a text batch,
                // which SQL Server runs as a call. If no row comes back, the int default 0 is
                // returned, so an empty table starts from version 0.
                return connection.QueryFirstOrDefault<int>("GetLastCinchVersion_DocumentShiftOFD");
            }
        }

        public override void InsertObjects(List<DocumentShiftOFD> objects)
        {
            SyncLogManager.Info($@"Fiskal hesabatlar yenilənir...");
            _syncResult.Message?.AppendLine($@"Fiskal hesabatlar yenilənir...");
            using (var connection =
                new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Dapper runs this insert once per list element and binds each @name to that
                // element's property. Id comes from newid() and Timestamp from getdate(), not from
                // the API. No transaction is opened here, so rows written before a failing one
                // stay in the table.
                connection.Execute(@"
insert into [IntegrationClientSide].[dbo].[DocumentShiftOFD] (
  Id
  , [RowVersionValue]
  , [CompanyId]
  , Code
  , [DocumentShiftId]
  , [EndDateTime]
  , [IsDeleted]
  , [JPOSComment]
  , [JPOSCreateDate]
  , [JPOSCreateTime]
  , [JPOSCreateUser]
  , [JPOSParam]
  , [JPOSServicedateend]
  , [JPOSServicedatestart]
  , [JPOSStatus]
  , [JPOSStoreInfo]
  , [JPOSSumma]
  , [JPOSSumma1]
  , [JPOSSumma2]
  , [JPOSSumma3]
  , [JPOSSumma4]
  , [JPOSSumma5]
  , [JPOSSumma6]
  , [JPOSSumma8]
  , [JPOSType]
  , [LinkDoc]
  , [LinkService]
  , [MerchantName]
  , [MerchantTIN]
  , [MerchantVATNUMBER]
  , Name
  , [OrganizationId]
  , [RRN]
  , [ReceiptCount1]
  , [ReceiptCount10]
  , [ReceiptCount2]
  , [ReceiptCount3]
  , [ReceiptCount4]
  , [ReceiptCount5]
  , [ReceiptCount6]
  , [ReceiptCount8]
  , [StaffId]
  , [StartDateTime]
  , [StatusId]
  , [Sum1]
  , [Sum10]
  , [Sum2]
  , [Sum3]
  , [Sum4]
  , [Sum5]
  , [Sum6]
  , [Sum8]
  , [TerminalID]
  , [UUID]
      , Timestamp
)
VALUES (
  newid()
  , @RowVersionValue
  , @CompanyId
  , @Code
  , @DocumentShiftId
  , @EndDateTime
  , @IsDeleted
  , @JPOSComment
  , @JPOSCreateDate
  , @JPOSCreateTime
  , @JPOSCreateUser
  , @JPOSParam
  , @JPOSServicedateend
  , @JPOSServicedatestart
  , @JPOSStatus
  , @JPOSStoreInfo
  , @JPOSSumma
  , @JPOSSumma1
  , @JPOSSumma2
  , @JPOSSumma3
  , @JPOSSumma4
  , @JPOSSumma5
  , @JPOSSumma6
  , @JPOSSumma8
  , @JPOSType
  , @LinkDoc
  , @LinkService
  , @MerchantName
  , @MerchantTIN
  , @MerchantVATNUMBER
  , @Name
  , @OrganizationId
  , @RRN
  , @ReceiptCount1
  , @ReceiptCount10
  , @ReceiptCount2
  , @ReceiptCount3
  , @ReceiptCount4
  , @ReceiptCount5
  , @ReceiptCount6
  , @ReceiptCount8
  , @StaffId
  , @StartDateTime
  , @StatusId
  , @Sum1
  , @Sum10
  , @Sum2
  , @Sum3
  , @Sum4
  , @Sum5
  , @Sum6
  , @Sum8
  , @TerminalID
  , @UUID
      , getdate()
)
", objects);
            }
        }
    }
}
