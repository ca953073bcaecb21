/*
 * Plain data classes for point-of-sale records: a notification with a validity period, and a
 * product order line. Only the order derives from BaseEntity and carries validation attributes;
 * the notification declares its own created, modified and row-version fields.
 */
namespace Pill.POS.Sync.Logics.Model.POS
{
    using System;
    using System.ComponentModel.DataAnnotations;


    public class PosNotification
    {
        public Guid PosNotificationGuid { get; set; }

        public string NotificationContent { get; set; }

        /// <summary>
        /// DateFrom and DateTo are independent properties, and this class imposes no ordering
        /// between them.
        /// </summary>
        public DateTime DateFrom { get; set; }

        public DateTime DateTo { get; set; }

        public long RowVersionValue { get; set; }

        public DateTime? CreatedOn { get; set; }

        public DateTime? ModifiedOn { get; set; }

        public string CreatedBy { get; set; }

        public string ModifiedBy { get; set; }

        public int? GcRecord { get; set; }
    }


    public class ProductOrder : BaseEntity
    {
        public Guid ProductOrderGuid { get; set; }


        /// <summary>
        /// Required and StringLength take effect only when a DataAnnotations validator runs; plain
        /// assignment still accepts null or longer strings.
        /// </summary>
        [Required]
        [StringLength(30)]
        public string BusinessPartnerSapCode { get; set; }

        [StringLength(30)]
        public string SapCode { get; set; }

        [Required]
        [StringLength(255)]
        public string Name { get; set; }

        public int Quantity { get; set; }
    }

}
