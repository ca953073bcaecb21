/*
 * Reports whether the local database holds no document rows at all. It runs one query per document
 * kind and checks that each query returns nothing. Every query text comes from
 * LanguageHelper.GetDictionaryTranslate by numeric key. Each private getter opens, uses and
 * disposes its own SqlConnection built from DatabaseConnectionManager's connection string. The
 * getters share no state, and the public check is the only caller shown.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using Dapper;
using Pill.POS.Sync.Logics.Model.Documents;
using Pill.POS.Sync.Logics.Model.Operations;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Helpers;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.Documents
{
    public class DatabaseDocuments

    {
        /// <summary>
        /// Returns true only when all twelve getters return empty lists, so one non-empty table
        /// makes it false. Every getter runs regardless of earlier results, because the list
        /// initializer evaluates each element before All is applied.
        /// </summary>
        public static bool CheckDatabaseDocumentsIsClean()
        {
            // Each entry loads the whole result set through Dapper and compares its Count with
            // zero, so the cost grows with the number of rows present.
            var check = new List<bool>
            {
                GetShifts().Count == 0,
                GetShiftPayments().Count == 0,
                GetMoneyOperations().Count == 0,
                GetChecks().Count == 0,
                GetCheckInsurances().Count == 0,
                GetInboundDeliveries().Count == 0,
                GetInboundDeliveryOrders().Count == 0,
                GetDocumentReturnToSuppliers().Count == 0,
                GetDocumentReturnToSupplierOrders().Count == 0,
                GetDocumentStorageMovement().Count == 0,
                GetDocumentStockTaking().Count == 0,
                GetDocumentWriteOff().Count == 0,
            };

            // For example, eleven true flags and one false flag give false.
            return check.All(s => s);
        }

        /// <summary>
        /// An empty table yields an empty list rather than null, because ToList always builds a
        /// list from Dapper's sequence.
        /// </summary>
        private static List<DocumentShift> GetShifts()
        {
            // The connection lives only for this one query and is disposed when the statement
            // returns.
            using (var con = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                return con.Query<DocumentShift>(LanguageHelper.GetDictionaryTranslate(358332)).ToList();
        }

        private static List<DocumentShiftPayment> GetShiftPayments()
        {
            using (var con = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                return con.Query<DocumentShiftPayment>(LanguageHelper.GetDictionaryTranslate(358406)).ToList();
        }

        private static List<MoneyOperation> GetMoneyOperations()
        {
            using (var con = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                return con.Query<MoneyOperation>(LanguageHelper.GetDictionaryTranslate(358494)).ToList();
        }

        private static List<DocumentCheck> GetChecks()
        {
            using (var con = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                return con.Query<DocumentCheck>(LanguageHelper.GetDictionaryTranslate(358570)).ToList();
        }

        private static List<DocumentCheckInsurancePolicy> GetCheckInsurances()
        {
            using (var con = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                return con.Query<DocumentCheckInsurancePolicy>(LanguageHelper.GetDictionaryTranslate(358644)).ToList();
        }
        
        private static List<DocumentInboundDelivery> GetInboundDeliveries()
        {
            using (var con = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                return con.Query<DocumentInboundDelivery>(LanguageHelper.GetDictionaryTranslate(358748)).ToList();
        }

        private static List<DocumentInboundDeliveryOrder> GetInboundDeliveryOrders()
        {
            using (var con = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                return con.Query<DocumentInboundDeliveryOrder>(LanguageHelper.GetDictionaryTranslate(358996)).ToList();
        }

        private static List<DocumentReturnToSupplier> GetDocumentReturnToSuppliers()
        {
            using (var con = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                return con.Query<DocumentReturnToSupplier>(LanguageHelper.GetDictionaryTranslate(359254)).ToList();
        }

        private static List<DocumentReturnToSupplierOrder> GetDocumentReturnToSupplierOrders()
        {
            using (var con = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                return con.Query<DocumentReturnToSupplierOrder>(LanguageHelper.GetDictionaryTranslate(359504)).ToList();
        }

        private static List<DocumentStorageMovement> GetDocumentStorageMovement()
        {
            using (var con = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                return con.Query<DocumentStorageMovement>(LanguageHelper.GetDictionaryTranslate(359764)).ToList();
        }

        private static List<DocumentStockTaking> GetDocumentStockTaking()
        {
            using (var con = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                return con.Query<DocumentStockTaking>(LanguageHelper.GetDictionaryTranslate(360012)).ToList();
        }

        /// <summary>
        /// This getter follows the same pattern as the others, differing only in the mapped type
        /// and the query key. A new document kind needs a getter of this form plus an entry in the
        /// check list.
        /// </summary>
        private static List<DocumentWriteOff> GetDocumentWriteOff()
        {
            using (var con = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                return con.Query<DocumentWriteOff>(LanguageHelper.GetDictionaryTranslate(360252)).ToList();
        }
    }
}
