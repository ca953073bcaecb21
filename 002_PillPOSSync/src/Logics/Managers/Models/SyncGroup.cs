/*
 * Names each group of data that a sync run can target; ISyncService.Syncronize takes one per call.
 */
namespace Pill.POS.Sync.Logics.Managers.Models
{
	public enum SyncGroup
	{
		Ping,
		Actions,
		References,
		Product,
		ProductReferences,
		OrganizationReferences,
		Organization,
		FinanceReferences,
		Finance,
		Documents,
		DocumentReferences,
		Other,
		Batch,
		ProductLabel
	}
}
