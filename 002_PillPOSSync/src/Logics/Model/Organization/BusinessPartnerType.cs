/*
 * Holds a partner type's key Guid, code and name as plain get/set properties; BusinessPartner
 * stores a Guid under the same key name.
 */
using System;

namespace Pill.POS.Sync.Logics.Model.Organization
{
    public class BusinessPartnerType : BaseEntity
    {
        private Guid businessPartnerTypeGuid;
        private string sapCode;
        private string name;

        public Guid BusinessPartnerTypeGuid { get => businessPartnerTypeGuid; set => businessPartnerTypeGuid = value; }
        public string SapCode { get => sapCode; set => sapCode = value; }
        public string Name { get => name; set => name = value; }
    }
}
