/*
 * Contract for synchronizing one SyncGroup and reporting the outcome as a SyncResult.
 */
using Pill.POS.Sync.Logics.Managers.Models;

namespace Pill.POS.Sync.Logics.Services.Abstracts.Interfaces
{
	public interface ISyncService
	{
		SyncResult Syncronize(SyncGroup syncGroup);
	}
}
