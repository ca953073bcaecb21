/*
 * Holds one record tied to a check through DocumentCheckGUID, with terminal, receipt sequence,
 * timestamp, fiscal sign, QR code URL, checksum and Z-report count; unlike the insurance policy
 * model it declares no string length limits.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Pill.POS.Sync.Logics.Model.Documents
{
    public class DocumentCheckOFD : BaseEntity
    {
        public DocumentCheckOFD()
        {
        }
        public Guid DocumentCheckOFDGUID { get; set; } 
        public Guid DocumentCheckGUID { get; set; } 
        public string TerminalID { get; set; } 
        public int ReceiptSeq { get; set; } 
        public DateTime DateTime { get; set; } 
        public string FiscalSign { get; set; } 
        public int AppletVersion { get; set; } 
        public string QRCodeURL { get; set; } 
        public string OFDCheckSum { get; set; } 
        public int ZReportCount { get; set; } 
    }
    
}
