using System.Text;

namespace Pill.POS.Sync.Logics.Managers.Models
{
    /// <summary>
    /// The outcome of one sync step. A step counts as successful until it says otherwise.
    /// </summary>
    public class SyncResult
    {
        public bool IsSuccess { get; set; } = true;

        public StringBuilder Message { get; set; } = new StringBuilder();

        public SyncGroup Group { get; set; }

        public string ServiceType { get; set; }
    }
}
