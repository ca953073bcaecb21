/*
 * Plain data holder for an address record, keyed by a Guid and extending BaseEntity; it holds no
 * logic.
 */
using System;

namespace Pill.POS.Sync.Logics.Model.Organization
{
    public class Address : BaseEntity
    {
        public Guid AddressGuid { get; set; }
        public string DistrictName { get; set; }
        public string StreetName { get; set; }
        public string House { get; set; }
        public string Landmark { get; set; }
    }
}
