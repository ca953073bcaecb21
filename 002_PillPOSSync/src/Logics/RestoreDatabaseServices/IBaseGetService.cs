/*
 * Contract for a service that gets TDocument items and inserts or updates them, returning a
 * SyncResult, plus a long maximum value.
 */
using System.Collections.Generic;
using Pill.POS.Sync.Logics.Managers.Models;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices
{
	public interface IBaseGetService<TDocument>
	{
		SyncResult GetAndInsertObjects();

		SyncResult GetAndUpdateObjects();

		void InsertObjects(List<TDocument> documents);

		void UpdateObjects(List<TDocument> documents);

		long GetMaxValue();
	}
}
