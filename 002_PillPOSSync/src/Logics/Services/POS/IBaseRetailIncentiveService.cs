/*
 * Contract for services that insert-or-update, or execute, single items of type T.
 */
namespace Pill.POS.Sync.Logics.Services.POS
{
	public interface IBaseRetailIncentiveService<T>
	{
		void InsertOrUpdateObjects(T item);

		void InternalExecuteObject(T item);
	}
}
