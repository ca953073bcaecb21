using System;

namespace Pill.POS.Sync.Logics.Model.Actions
{
    /// <summary>
    /// An action sent by head office: Data is SQL run on the till before the sync; the run is recorded in
    /// SyncActions.
    /// </summary>
    public class SyncAction
    {
        public Guid SyncActionGuid { get; set; }
        public string TypeText { get; set; }
        public int TypeValue { get; set; }
        public int Number { get; set; }
        public string Name { get; set; }
        public string Data { get; set; }
        public DateTime? ActionDate { get; set; }
        public int ActionType { get; set; }
        public string ActionTypeText { get; set; }
        public Guid? ReferenceId { get; set; }
        public DateTime? ExecuteDate { get; set; }
        public DateTime? ExecuteEndDate { get; set; }
        public bool? ExecuteResult { get; set; }
        public string ResultMessage { get; set; }
        public int OCounter { get; set; }
        public DateTime? InsertedDate { get; set; }
        public long RowVersionValue { get; set; }
    }
}
