/*
 * Reads sync settings from the application configuration. HostContext returns itself from
 * GetConfiguration, so GetConfiguration().GetSection(name) chains into a SettingsSection over a
 * named configuration section. SyncSettings holds the values typed as they are read: flags, text,
 * numbers, limit kinds, dates, user lists, a table lookup map and the last outgoing batch mark. A
 * missing section or key reads as null instead of throwing, which leaves defaults to the caller.
 * UserListParser turns a ';' list into names, and BatchMark turns null into "".
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Linq;

namespace Pill.Sync
{
    /// <summary>
    /// Where the sync settings are read from: the application configuration.
    /// </summary>
    internal sealed class HostContext
    {
        /// <summary>
        /// Returns the same stateless instance; there is no separate configuration object.
        /// </summary>
        internal HostContext GetConfiguration() => this;

        /// <summary>
        /// Each call builds a new wrapper that fetches the section again through
        /// ConfigurationManager.
        /// </summary>
        internal SyncCore.SettingsSection GetSection(string name) => new SyncCore.SettingsSection(name);
    }

    internal sealed partial class SyncCore
    {
        /// <summary>
        /// The sync settings LoadSettings reads, typed as it reads them.
        /// </summary>
        internal sealed partial class SyncSettings
        {
            /// <summary>
            /// Every flag is false until the settings reader assigns it.
            /// </summary>
            internal bool attemptExportExistingBatches, autoClearReplicationsLogs, autoFormatInvalidTypedDates, autoPoll,
                autoResync, autoResyncAllTables, avoidDataIntegrityError, avoidSlowingDownClient,
                cleanupBadReplicationsAndClearLog, clientAutoClearReplicationsLogs, debug, debugMode,
                debugStorageLocation, deleteAfterExport, deleteAfterImport, deleteAfterPatch,
                disableBatchReplicationLag, disableLockedWorkstationPort8086, disableLockedWorkstationReportingBack,
                disablePublicHeartbeatSignal, downloadThreads, enableDebugModeDaemon, enableErrorReporting,
                excludeTablesWithNoReplication, forceAutoUpdates, forceAutoUpdatesSystem, freezeResume,
                hardwareLockChecks, healthMonitor, healthMonitorCheckStats, ignoreTableNameQuotes, isClient,
                isParentUseSecurePilot, isProxy, isProxyServer, isSecurePilot, launchProcess, localUseCoreEngine,
                lockForIncomingEvenIfNotVerified, lockoutUponDateTimeTampering, logDebugToFile, logOutgoing,
                looseIncomingRdbmsFailure, masterAutoIncrementsSlave, mergeReplicationCountDuringCheckMode,
                monitorAbsences, noIncrementColumnSort, noRunEvery60Sec, notifyPolling, parseReplications,
                notifyPollingForNonSubscribers, outgoingBatchesMaximum, pollIncomingMessages, preventIncoming,
                recheckPreviouslyChecked, rescanTablesWithReplications, runOutgoingAndIncoming,
                saveReplicationToFile, showDebug, showHeartbeatPacket, skipAlreadyExportedBatches,
                skipQueryTrimming, skipTablesToSend, tableNoDeleteStatement, timeLockChecks, useBase46, useBase64,
                useChecksum, usePillTeamIdSharedVariableFileNameAlways,
                usePillTeamIdSharedVariableFileNameFirstTimeOnly;
            /// <summary>
            /// Unlike the licence fields, these text settings start as null, not "".
            /// </summary>
            internal string computer, customReplication, databaseThemeTitle, installationId, macAddress, mysqlDsn, nodeId,
                osTypeOverride, partitionId, posAccountCode, posAccountCodeOverride, posAccountCodeOverrideSorted,
                productIdentifier, productName, productUrl, skipColumns, skipColumnsRaw, skipTablesRaw, sourceDsn,
                sqlPassword, sqlUsername, targetDsn, timeoutOperation, workstationId, workstationIdentifier,
                workstationInfo, workstationMachineId;
            /// <summary>
            /// All start at 0 until read.
            /// </summary>
            internal int encryptionKey, heartbeatMinutesInterval, limitOutgoingBatches, maxSoftwareInstances,
                notifyUponConflicts, outgoingFetchAmount, selectLimit, selectOffset;
            /// <summary>
            /// These two settings are typed with the TrialLimitKind enum and default to its zero
            /// value.
            /// </summary>
            internal joaXm8fI2kiUwysy7X.TrialLimitKind commandTimeoutSeconds, securePilotModeLock;
            /// <summary>
            /// Both default to DateTime.MinValue while unset.
            /// </summary>
            internal DateTime securedPilotModeLockDate, securedPilotModeLockSignedDate;
            /// <summary>
            /// noReplicationTables starts empty, but users and group2Users stay null until they are
            /// assigned, for example from UserListParser.Parse.
            /// </summary>
            internal List<string> noReplicationTables = new List<string>(), users, group2Users;
            internal Dictionary<string, string> tableCustomLookupMap = new Dictionary<string, string>();
            /// <summary>
            /// Created up front, so its Value is "" even when no batch setting is read.
            /// </summary>
            internal BatchMark lastOutgoingBatch = new BatchMark();
        }

        /// <summary>
        /// The last outgoing batch as the settings name it.
        /// </summary>
        internal sealed class BatchMark
        {
            /// <summary>
            /// Never null: it starts as "", and Load maps a null setting to "".
            /// </summary>
            internal string Value = "";

            internal void Load(string value) => Value = value ?? "";
        }

        /// <summary>
        /// A users setting: names separated by ';', blanks left out; no setting gives no users.
        /// </summary>
        internal static class UserListParser
        {
            /// <summary>
            /// Example: " a; ;b;" splits into " a", " ", "b" and "", is trimmed, and the blanks are
            /// dropped, giving ["a", "b"]. A null value gives an empty list.
            /// </summary>
            internal static List<string> Parse(string value)
                => (value ?? "").Split(';').Select(u => u.Trim()).Where(u => u.Length > 0).ToList();
        }

        /// <summary>
        /// A named section of the configuration file (key/value entries); a missing section or key reads as null.
        /// </summary>
        internal sealed class SettingsSection
        {
            /// <summary>
            /// Null when the section is absent or is not a NameValueCollection.
            /// </summary>
            private readonly NameValueCollection values;

            /// <summary>
            /// The as cast yields null rather than throwing when the section's handler returns
            /// another type.
            /// </summary>
            internal SettingsSection(string name) => values = ConfigurationManager.GetSection(name) as NameValueCollection;

            /// <summary>
            /// The ?. makes a missing section read as null, and the indexer gives null for a
            /// missing key.
            /// </summary>
            internal string GetSetting(string key) => values?[key];
        }
    }
}
