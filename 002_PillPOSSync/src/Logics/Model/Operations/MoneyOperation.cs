/*
 * Holds one cash-register money operation: the shop, register and shift it belongs to, its number,
 * start and end times, cashier, a numeric type code and an amount, with an optional parent
 * operation.
 */
using System;

namespace Pill.POS.Sync.Logics.Model.Operations
{
    public class MoneyOperation : BaseEntity  
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        public Guid MoneyOperationGuid { get; set; }

        public Guid? ParentOperationGuid { get; set; }
                
        /// <summary>
        /// Data annotation validation rejects a non-null shop code shorter than 4 or longer than 30
        /// characters; a null value passes StringLength.
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(30, MinimumLength = 4)]
        public string ShopSapCode { get; set; }
                
        public DateTime? SignedDate { get; set; }

        public short CashNumber { get; set; }

        public int ShiftNumber { get; set; }

        public Guid DocumentShiftGuid { get; set; }

        public long OperationNumber { get; set; }

        public DateTime BeginTime { get; set; }

        public DateTime EndTime { get; set; }

        /// <summary>
        /// Data annotation validation rejects a cashier name over 30 characters.
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(30)]
        public string CashierName { get; set; }

        public int OperationType { get; set; }

        public decimal Amount { get; set; }

        public MoneyOperation()
        {
            Deleted = false;
        }
    }
}
