/*
 * Extends document updating with separate insert calls for a header and its line items.
 */
namespace Pill.POS.Sync.Logics.RestoreDatabaseServices
{
	public interface IRestoreDocumentInsertService<T> : IRestoreDocumentUpdate<T> where T : class
	{
		void InsertDocumentHeader(T document);

		void InsertDocumentLineItems(T lineItems);
	}
}
