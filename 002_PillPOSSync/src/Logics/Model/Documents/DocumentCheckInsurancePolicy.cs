/*
 * Holds one insurance policy record: its Guid key, a business partner given by name and optional
 * Guid, the holder's three name parts and a policy number, with length caps that data-annotation
 * validators can check.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Pill.POS.Sync.Logics.Model.Documents
{
    public class DocumentCheckInsurancePolicy :BaseEntity
    {
        public DocumentCheckInsurancePolicy()
        {
        }

        public Guid DocumentCheckInsurancePolicyGuid { get; set; }
        [StringLength(100)]
        public string BusinessPartnerName { get; set; }
        /// <summary>
        /// Nullable, so a policy can name a partner without linking its Guid.
        /// </summary>
        public Guid? BusinessPartnerGuid { get; set; }
        [StringLength(30)]
        public string LastName { get; set; }
        [StringLength(30)]
        public string FristName { get; set; }
        [StringLength(30)]
        public string PatronymicName { get; set; }
        [StringLength(100)]
        public string InsurancePolicyNumber { get; set; }
    }
}
