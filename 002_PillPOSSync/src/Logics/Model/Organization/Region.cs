/*
 * Holds a region's key Guid, code and a name in three language variants, each a plain get/set
 * property with no checks.
 */
using System;

namespace Pill.POS.Sync.Logics.Model.Organization
{
    public class Region : BaseEntity
    {
        private Guid regionGuid;
        private string sapCode;
        /// <summary>
        /// The three names are set separately; setting one leaves the others null.
        /// </summary>
        private string nameUz;
        private string nameRu;
        private string nameEn;
        
        public Guid RegionGuid { get => regionGuid; set => regionGuid = value; }
        public string SapCode { get => sapCode; set => sapCode = value; }
        public string NameUz { get => nameUz; set => nameUz = value; }
        public string NameRu { get => nameRu; set => nameRu = value; }
        public string NameEn { get => nameEn; set => nameEn = value; }
    }
}
