/*
 * Holds one business partner record as mutable properties, each a plain get/set over its own
 * private field with no checks. Several Guid properties share names with the key properties of
 * BusinessPartnerType, Region, WorkingTime and OfficialDetail, so a caller can match this record
 * to those by comparing Guids. Nothing here loads, saves or validates, so whatever code fills an
 * instance decides which values are present.
 */
using System;

namespace Pill.POS.Sync.Logics.Model.Organization
{
    public class BusinessPartner : BaseEntity
    {
        private bool isCurrent;
        private Guid businessPartnerGuid;
        private string sapCode;
        private Guid businessPartnerTypeGuid;
        /// <summary>
        /// Nullable, so a partner can carry no region at all; a new instance reads null here, while
        /// the non-nullable Guids read their default value.
        /// </summary>
        private Guid? regionGuid;
        /// <summary>
        /// Null and zero stay distinct: a missing charge is null, not 0.
        /// </summary>
        private decimal? defaultCharge;
        private string name;
        /// <summary>
        /// Coordinates are kept as text and never parsed here, so any string, even one that is not
        /// a number, is stored as given.
        /// </summary>
        private string longitude;
        private string latitude;
        private Guid? workingTimeGuid;
        private bool canChangeSalesPrice;
        private bool isClosed;
        private Guid addressRuGuid;
        private Guid addressUzGuid;
        private Guid addressEnGuid;
        private Guid officialDetailGuid;
        private bool canReturnFromCustomer;
        private bool canReturnToSupplier;
        private bool canStorageMovement;
        /// <summary>
        /// Unlike the other permission flags this one has three states: null means no value was
        /// set, where the plain bool flags read false.
        /// </summary>
        private bool? canSaleExpiredProduct;

        public bool IsCurrent { get => isCurrent; set => isCurrent = value; }
        public Guid BusinessPartnerGuid { get => businessPartnerGuid; set => businessPartnerGuid = value; }
        public string SapCode { get => sapCode; set => sapCode = value; }
        public Guid BusinessPartnerTypeGuid { get => businessPartnerTypeGuid; set => businessPartnerTypeGuid = value; }
        public Guid? RegionGuid { get => regionGuid; set => regionGuid = value; }
        public decimal? DefaultCharge { get => defaultCharge; set => defaultCharge = value; }
        public string Name { get => name; set => name = value; }
        public string Longitude { get => longitude; set => longitude = value; }
        public string Latitude { get => latitude; set => latitude = value; }
        public Guid? WorkingTimeGuid { get => workingTimeGuid; set => workingTimeGuid = value; }
        public bool CanChangeSalesPrice { get => canChangeSalesPrice; set => canChangeSalesPrice = value; }
        public bool IsClosed { get => isClosed; set => isClosed = value; }
        public Guid AddressRuGuid { get => addressRuGuid; set => addressRuGuid = value; }
        public Guid AddressUzGuid { get => addressUzGuid; set => addressUzGuid = value; }
        public Guid AddressEnGuid { get => addressEnGuid; set => addressEnGuid = value; }
        public Guid OfficialDetailGuid { get => officialDetailGuid; set => officialDetailGuid = value; }
        public bool CanReturnFromCustomer { get => canReturnFromCustomer; set => canReturnFromCustomer = value; }
        public bool CanReturnToSupplier { get => canReturnToSupplier; set => canReturnToSupplier = value; }
        public bool CanStorageMovement { get => canStorageMovement; set => canStorageMovement = value; }
        public bool? CanSaleExpiredProduct { get => canSaleExpiredProduct; set => canSaleExpiredProduct = value; }
    }
}
