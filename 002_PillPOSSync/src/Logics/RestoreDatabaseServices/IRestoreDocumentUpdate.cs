/*
 * Contract for updating a single document of reference type T.
 */
namespace Pill.POS.Sync.Logics.RestoreDatabaseServices
{
	public interface IRestoreDocumentUpdate<T> where T : class
	{
		void UpdateDocument(T document);
	}
}
