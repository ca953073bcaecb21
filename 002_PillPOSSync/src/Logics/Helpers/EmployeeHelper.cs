/*
 * Flattens an HR Employee into a PosUser record through the ToPosUser extension. It copies the
 * audit, identity and permission fields and stamps the record with the name of the machine doing
 * the conversion.
 */
namespace Pill.POS.Sync.Logics.Helpers
{
    using System;
    using Services.POS.HR.Models;

    /// <summary>
    /// Plain settable data holder with no behaviour; the nullable audit dates and GCRecord are
    /// copied as they come.
    /// </summary>
    public class PosUser
    {
        public DateTime? CreatedOn { get; set; }

        public DateTime? ModifiedOn { get; set; }

        public string CreatedBy { get; set; }

        public string ModifiedBy { get; set; }

        public long RowVersionValue { get; set; }

        public Guid PosUserGuid { get; set; }

        public string Name { get; set; }

        public string Surname { get; set; }

        public string MiddleName { get; set; }

        public string UserSecret { get; set; }

        public bool CanReturnToSupplier { get; set; }

        public bool CanReturnFromCustomer { get; set; }

        public bool CanStorageMovement { get; set; }

        public bool IsActive { get; set; }

        public string ComputerName { get; set; }

        public int? GCRecord { get; set; }
    }

    public static class EmployeeHelper
    {
        /// <summary>
        /// Several names differ: FirstName and LastName become Name and Surname, EmployeeGuid
        /// becomes PosUserGuid, and Barcode is stored as UserSecret. ComputerName comes from
        /// Environment.MachineName, not from the employee, so one employee converted on two
        /// machines gives two values. A null emp throws NullReferenceException.
        /// </summary>
        public static PosUser ToPosUser(this Employee emp)
        {
            return new PosUser
            {
                CreatedOn = emp.CreatedOn,
                ModifiedOn = emp.ModifiedOn,
                CreatedBy = emp.CreatedBy,
                ModifiedBy = emp.ModifiedBy,
                RowVersionValue = emp.RowVersionValue,
                PosUserGuid = emp.EmployeeGuid,
                Name = emp.FirstName,
                Surname = emp.LastName,
                MiddleName = emp.MiddleName,
                CanReturnFromCustomer = emp.CanReturnFromCustomer,
                CanReturnToSupplier = emp.CanReturnToSupplier,
                CanStorageMovement = emp.CanStorageMovement,
                UserSecret = emp.Barcode,
                IsActive = emp.IsActive,
                ComputerName = Environment.MachineName,
                GCRecord = emp.GCRecord
            };
        }
    }
}
