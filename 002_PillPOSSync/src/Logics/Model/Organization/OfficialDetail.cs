/*
 * Holds official and contact details keyed by a Guid, as plain get/set properties over private
 * fields.
 */
using System;

namespace Pill.POS.Sync.Logics.Model.Organization
{
    public class OfficialDetail : BaseEntity
    {
        private Guid officialDetailGuid;
        /// <summary>
        /// Every value besides the key is a string stored as given, with no format or length
        /// checks, and each reads null until set.
        /// </summary>
        private string account;
        private string mFO;
        private string oKONX;
        private string taxNumberINN;
        private string taxIdentificationNumber;
        private string phone;

        public Guid OfficialDetailGuid { get => officialDetailGuid; set => officialDetailGuid = value; }
        public string Account { get => account; set => account = value; }
        public string MFO { get => mFO; set => mFO = value; }
        public string OKONX { get => oKONX; set => oKONX = value; }
        public string TaxNumberINN { get => taxNumberINN; set => taxNumberINN = value; }
        public string TaxIdentificationNumber { get => taxIdentificationNumber; set => taxIdentificationNumber = value; }
        public string Phone { get => phone; set => phone = value; }
    }
}
