/*
 * Restores CheckInsurancePolicy rows from the server into the local SQL Server database in batches
 * keyed on GcRecord. Restore tags the shared _syncResult with the service type and runs
 * GetAndInsertObjects, and it turns any exception into a failed result instead of letting it
 * escape. Each pass of GetAndInsertObjects reads the local highest GcRecord through GetMaxValue,
 * requests the server's rows for that value, and hands a non-empty list to InsertObjects. An empty
 * list ends the loop. Progress and errors go to SyncLogManager and to _syncResult.Message, and the
 * Message append is skipped when Message is null.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Enums;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Abstracts;
using Pill.POS.Sync.Logics.Managers.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net.Http;
using Pill.POS.Sync.Logics.Model.Documents;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.Documents
{
    public class RestoreDocumentCheckInsurancePolicy : BaseRestoreService<DocumentCheckInsurancePolicy>, IRestoreService
    {
        public RestoreDocumentCheckInsurancePolicy(string token) : base(token)
        {
        }

        /// <summary>
        /// Catches whatever GetAndInsertObjects throws, including the exception raised on a
        /// non-success HTTP status, so the caller gets _syncResult back with IsSuccess false and
        /// the error text appended, not an exception.
        /// </summary>
        public SyncResult Restore()
        {
            try
            {
                _syncResult.ServiceType = ServicesTypes.GetCheckInsurancePolicyByGuid;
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
            // The loop ends only when the server returns an empty list, so each pass relies on the
            // rows just inserted raising the local maximum GcRecord that the next request sends.
            do
            {
                var maxId = GetMaxValue();

                var response =
                    GetObjectsFromApi($"/api/restore/GetCheckInsurancePolicyByGuidFormServer?gcRecord={maxId}");

                // On a failed status the status code and response body are appended to the message
                // and then thrown, so Restore's catch adds its own error line after them.
                if (!response.IsSuccessStatusCode)
                {
                    _syncResult.IsSuccess = false;
                    _syncResult.Message?.AppendLine($"GetCheckInsurancePolicyByGuidFormServer دایرکتوری با   {response.StatusCode}" +
                                                    Environment.NewLine +
                                                    response.Content.ReadAsStringAsync().Result);

                    throw new Exception($"GetCheckInsurancePolicyByGuidFormServer دایرکتوری با   {response.StatusCode}" +
                                        Environment.NewLine +
                                        response.Content.ReadAsStringAsync().Result);
                }

                var checkInsurancePolicies =
                    JsonConvert.DeserializeObject<List<DocumentCheckInsurancePolicy>>(response.Content.ReadAsStringAsync()
                        .Result);

                continueChek = checkInsurancePolicies.Count > 0;

                SyncLogManager.Info($"رکورد های GetCheckInsurancePolicyByGuidFormServer جدول  {maxId}  جداسازی شده است و تعدا {checkInsurancePolicies.Count} دارد ");
                _syncResult.Message?.AppendLine($"رکورد های  {maxId}  جداسازی شده است و تعدا {checkInsurancePolicies.Count} دارد GetCheckInsurancePolicyByGuidFormServer جدول ");

                if (checkInsurancePolicies.Count > 0)
                {
                    InsertObjects( checkInsurancePolicies);
                }
            }
            while (continueChek);

            return _syncResult;
        }

        public override long GetMaxValue()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // With an empty table QueryFirstOrDefault returns the default 0, so the first
                // request asks with gcRecord=0, and the descending order makes top(1) the largest
                // GcRecord.
                return connection.QueryFirstOrDefault<long>("select top(1) GcRecord from CheckInsurancePolicy order by GcRecord desc");
            }
        }

        public override void InsertObjects(List<DocumentCheckInsurancePolicy> objects)
        {
            SyncLogManager.Info($"شروع ورج رکوردهای جدول : CheckInsurancePolicy");
            _syncResult.Message?.AppendLine($"شروع ورج رکوردهای جدول : CheckInsurancePolicy");
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Dapper runs this statement once for each element of objects and binds each
                // element's properties by name to the @ parameters, so the property names on
                // DocumentCheckInsurancePolicy must match them. It is a plain insert with no
                // existence check, so a policy guid that is already present meets whatever key
                // constraint the table has.
                connection.Execute(
                    @" INSERT INTO [dbo].[CheckInsurancePolicy] ([CheckInsurancePolicyGuid],[PolicyCode] ,[InsuranceCompanyGuid],[InsurancePolicy] ,[BuyDate],[StartDate],[EndDate]
                                    ,[SalesBillDocument] ,[NatioalCode],[Sex] ,[PreviousYearReferencePolicy],[StartDatePreviousYearReferencePolicy] ,[DiscountDuringPreviousYearInsurance]  
                                    ,[FaceAmount] ,[CalculationModulus] ,[PolicyPrice] ,[GcRecord]) 
                               values(@CheckInsurancePolicyGuid,@PolicyCode,@InsuranceCompanyGuid,@InsurancePolicy,@BuyDate,@StartDate,@EndDate,@SalesBillDocument,
                            @NatioalCode,@Sex,@PreviousYearReferencePolicy,@StartDatePreviousYearReferencePolicy,@DiscountDuringPreviousYearInsurance,@FaceAmount,@CalculationModulus,@PolicyPrice,@GcRecord)" , objects);


                _syncResult.Message?.AppendLine($"درج {objects.Count} رکورد CheckInsurancePolicy در جدول {ServicesTypes.GetCheckInsurancePolicyByGuid}");
                SyncLogManager.Info($"درج {objects.Count} رکورد CheckInsurancePolicy در جدول {ServicesTypes.GetCheckInsurancePolicyByGuid}");
            }
        }
    }
}
