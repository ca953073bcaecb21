/*
 * Restores product orders from the server API into the local database in pages. GetMaxValue reads
 * a local maximum, GetAndInsertObjects requests the list for that value, and each non-empty page
 * goes to InsertObjects until an empty page arrives. Each order is merged with its own statement,
 * and a failing row is reported with its RowVersionValue and SapCode. Restore catches any
 * exception from this chain, marks the shared result failed and returns it.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.POS;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Documents;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.POS
{
    public class ProductOrderRestoreService : Abstracts.BaseRestoreService<ProductOrder>
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="token"></param>
        public ProductOrderRestoreService(string token) : base(token)
        {

        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public SyncResult Restore()
        {
            try
            {
                // The fixed identifier is set first, so the failure path also carries it.
                _syncResult.ServiceType = "84FCF42D-6D65-4F34-A4D1-78BBFE2BC16F";

                return GetAndInsertObjects();
            }
            catch (Exception e)
            {
                _syncResult.IsSuccess = false;
                _syncResult.Message?.AppendLine("HATA! : " + ExceptionHelper.GetErrorMessage(e));
                SyncLogManager.Error("HATA! : " + ExceptionHelper.GetErrorMessage(e));

                return _syncResult;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override SyncResult GetAndInsertObjects()
        {
            SyncLogManager.Info("ProductOrderRestore");
            _syncResult.Message?.AppendLine("ProductOrderRestore");

            bool isContinue;
            do
            {
                // The maximum is read again after every merge, so each request uses the value that
                // follows the rows just stored.
                var maxValue = GetMaxValue();

                HttpResponseMessage response = GetObjectsFromApi(string.Format("/stocks/product/order/list/{0}", maxValue));

                if (!response.IsSuccessStatusCode)
                {
                    _syncResult.IsSuccess = false;
                    _syncResult.Message?.AppendLine(string.Format("StatusCode: {0} ", response.StatusCode)
                        + Environment.NewLine + "Content: " + response.Content.ReadAsStringAsync().Result);

                    // Throwing ends the loop, and Restore's catch then adds its own error line to
                    // the same Message.
                    throw new Exception(string.Format("StatusCode: {0} ", response.StatusCode)
                        + Environment.NewLine + "Content: " + response.Content.ReadAsStringAsync().Result);
                }

                var objects = JsonConvert.DeserializeObject<List<ProductOrder>>(response.Content.ReadAsStringAsync().Result);
                isContinue = objects.Count > 0;

                SyncLogManager.Info(string.Format("ProductOrderRestore - Date: {0}, Count: {1}", maxValue, objects.Count));
                _syncResult.Message?.AppendLine(string.Format("ProductOrderRestore - Date: {0}, Count: {1}", maxValue, objects.Count));

                // This is the same test as isContinue: an empty page inserts nothing and ends the
                // loop.
                if (objects.Count > 0)
                    InsertObjects(objects);
            }
            while (isContinue);

            return _syncResult;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override long GetMaxValue()
        {
            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // When no row is returned, Dapper yields 0, so with an empty table the first
                // request uses value 0.
                return connection.QueryFirstOrDefault<long>(GetQueryFromResource<ProductOrderRestoreService>("SelectMaxValue"));
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="objects"></param>
        public override void InsertObjects(List<ProductOrder> objects)
        {
            SyncLogManager.Info("ProductOrderRestore - InsertObjects - Insert");
            _syncResult.Message?.AppendLine("ProductOrderRestore - InsertObjects - Insert");

            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // One connection serves all items, and each Execute runs the "Merge" query with
                // one order's properties as parameters.
                objects.ForEach(item =>
                {
                    // A failure stops ForEach at that item and later orders are not attempted.
                    // Orders merged before it stay in the database, because no transaction is
                    // opened here.
                    try
                    {
                        connection.Execute(GetQueryFromResource<ProductOrderRestoreService>("Merge"), item);
                    }
                    catch (Exception ex)
                    {
                        // The new exception keeps the original message text but does not set it as
                        // InnerException, so the key values and that text are what reach the log.
                        throw new Exception(string.Format("Hata! RowVersionValue: {0}, SapCode: {1}", item.RowVersionValue, item.SapCode)
                            + Environment.NewLine + "Error Exception : " + ExceptionHelper.GetErrorMessage(ex));
                    }
                });
            }
        }
    }
}
