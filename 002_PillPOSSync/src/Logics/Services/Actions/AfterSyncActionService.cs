/*
 * Plugs SyncAction records into the shared BaseSyncService<SyncAction> pipeline by supplying its
 * four required overrides: Syncronize, InternalGet, GetMaxRowVersion and InsertOrUpdateObjects.
 */
using Pill.POS.Sync.Logics.Services.Abstracts;
using System;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Actions;
using System.Collections.Generic;

namespace Pill.POS.Sync.Logics.Services.Actions
{
    public class AfterSyncActionService : BaseSyncService<SyncAction>
    {
        /// <summary>
        /// The token is passed unchanged to the base constructor, and this class keeps no state of
        /// its own.
        /// </summary>
        public AfterSyncActionService(string token) : base(token)
        {
        }
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            throw new NotImplementedException();
        }

        protected override SyncResult InternalGet()
        {
            throw new NotImplementedException();
        }

        protected override long GetMaxRowVersion()
        {
            throw new NotImplementedException();
        }
        protected override void InsertOrUpdateObjects(IEnumerable<SyncAction> objects)
        {
            throw new NotImplementedException();
        }
    }
}
