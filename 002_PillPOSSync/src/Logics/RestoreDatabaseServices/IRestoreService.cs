/*
 * Contract for running a restore and reporting its outcome as a SyncResult.
 */
using Pill.POS.Sync.Logics.Managers.Models;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices
{
	public interface IRestoreService
	{
		SyncResult Restore();
	}
}
