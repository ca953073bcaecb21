/*
 * Holds a working-time entry shaped like Region: a key Guid, a code and three separately set
 * names, with no validation.
 */
using System;

namespace Pill.POS.Sync.Logics.Model.Organization
{
    public class WorkingTime : BaseEntity
    {
        /// <summary>
        /// BusinessPartner.WorkingTimeGuid is nullable, so a partner may hold no value that matches
        /// this key.
        /// </summary>
        private Guid workingTimeGuid;
        private string sapCode;
        private string nameUz;
        private string nameRu;
        private string nameEn;
        
        public Guid WorkingTimeGuid { get => workingTimeGuid; set => workingTimeGuid = value; }
        public string SapCode { get => sapCode; set => sapCode = value; }
        public string NameUz { get => nameUz; set => nameUz = value; }
        public string NameRu { get => nameRu; set => nameRu = value; }
        public string NameEn { get => nameEn; set => nameEn = value; }
    }
}
