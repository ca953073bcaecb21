/*
 * Keeps one local database from holding the data of two organizations, then synchronizes business
 * partners. It reads this installation's SAP code from the stored credentials and looks up the SAP
 * code of a partner whose type reference id is 1. If such a partner exists and its code differs,
 * ignoring case under the current culture, the job stops. Otherwise it runs the business partner
 * service and returns its single result.
 */
using Dapper;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Services;
using Pill.POS.Sync.Logics.Services.Organization;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Pill.POS.Sync.Logics.Jobs.Organizations
{
    public class OrganizationSyncJob
    {
        public static List<SyncResult> Execute(string token)
        {
            var results = new List<SyncResult>();
            var credentialsService = new CredentialsService();
            var credentials = credentialsService.GetCredentials();
            var mySapCode = credentials.SapCode;
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // No matching row yields null, which counts as no prior organization and lets the
                // sync run; the connection is disposed before the partner sync begins.
                var partner = connection.QueryFirstOrDefault<Model.Organization.BusinessPartner>("SELECT TOP (1) bp.SapCode FROM [Organization].[BusinessPartner] bp INNER JOIN [Organization].[BusinessPartnerType] bpt ON bpt.BusinessPartnerId = bp.Id INNER JOIN [Organization].[BusinessPartnerTypeReference] bptr ON bptr.TypeId = bpt.Id WHERE bptr.TypeReferenceId = 1");
                if(partner!=null && !string.Equals(partner.SapCode,mySapCode, StringComparison.CurrentCultureIgnoreCase))
                {
                    // The mismatch is logged and then thrown, so the caller gets an exception
                    // rather than a failed SyncResult.
                    SyncLogManager.Error($"Синхронизация {mySapCode} невозможна, т.к. в базе данных присутствует синхронизация другой организации {partner?.SapCode}.");
                    throw new Exception($"Синхронизация {mySapCode} невозможна, т.к. в базе данных присутствует синхронизация другой организации {partner?.SapCode}.");
                }
            }
            var partnerService = new BusinessPartnerService(token);
            var partnerResult = partnerService.Syncronize(SyncGroup.Organization);
            results.Add(partnerResult);
            return results;
        }
    }
}
