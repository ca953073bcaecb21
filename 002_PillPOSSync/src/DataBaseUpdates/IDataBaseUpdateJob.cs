/*
 * Defines a database update job: check ShouldUpdate, then call DoUpdate.
 */
namespace Pill.POS.Sync.DataBaseUpdates
{
	internal interface IDataBaseUpdateJob
	{
		bool ShouldUpdate();

		void DoUpdate();
	}
}
