/*
 * Plain data model for an employee: audit timestamps and users, a row version value, an
 * identifying Guid, name and birth date, photo bytes, barcode, permission flags and an active
 * flag.
 */
namespace Pill.POS.Sync.Logics.Services.POS.HR.Models
{
    public class Employee
    {
        public System.Nullable<System.DateTime> CreatedOn { get; set; }
        public System.Nullable<System.DateTime> ModifiedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public long RowVersionValue { get; set; }
        public System.Guid EmployeeGuid { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        public System.Nullable<System.DateTime> BirthDate { get; set; }
        public byte[] Photo { get; set; }
        public string Barcode { get; set; }
        public bool CanReturnToSupplier { get; set; }
        public bool CanReturnFromCustomer { get; set; }
        public bool CanStorageMovement { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Nullable, so a record can carry no GCRecord value at all.
        /// </summary>
        public System.Nullable<int> GCRecord { get; set; }
    }
}
