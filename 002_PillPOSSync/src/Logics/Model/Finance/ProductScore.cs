/*
 * Holds a score value for a product over a DateFrom–DateTo span, optionally tied to a batch by
 * code or Guid, with an optional planned quantity.
 */
using System;

namespace Pill.POS.Sync.Logics.Model.Finance
{
    public class ProductScore : BaseEntity 
    {        
        public Guid ProductScoreGuid { get; set; }        
        public Guid ProductGuid { get; set; }
        public decimal ScoreValue { get; set; }
        public string ProductBatchCode { get; set; }
        public Guid? ProductBatchGuid { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public decimal? PlanQnt { get; set; }

        public ProductScore()
        {            
            // Sets the inherited Deleted flag explicitly, so a new score starts as not deleted.
            Deleted = false;
        }
    }
}
