/*
 * Declares SyncCredentialsJob, a class with no members that implements no scheduler interface,
 * unlike RestoreSyncJob.
 */
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;

using Pill.POS.Sync.Logics.Jobs.Organizations;
using Pill.POS.Sync.Logics.Jobs.POS;
using Pill.POS.Sync.Logics.Jobs.Actions;
using Pill.POS.Sync.Logics.Jobs.References;
using Pill.POS.Sync.Logics.Jobs.Finances;
using Pill.POS.Sync.Logics.Jobs.Documents;

namespace Pill.POS.Sync.Logics.Jobs
{
    public class SyncCredentialsJob
    {

    }
}
