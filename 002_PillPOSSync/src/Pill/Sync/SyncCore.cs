/*
 * Copies sync options from the host's configuration into fields of SyncSettings. It reads the
 * "CSYNC_2" section first, then "CSYNC", then "CSYNC_2" again for the partition, account, column
 * and user entries. Most entries share one shape: a null lookup takes a fixed default, a value is
 * parsed with bool.Parse or Convert.ToInt32, and a parse failure either maps to that default or,
 * where the catch is empty, leaves the prior field value. Some entries are parsed with no guard,
 * so a null or malformed value there throws out of LoadSettings and every field after it keeps its
 * previous value. Order matters: the three delete-after flags are seeded from
 * AutoClearReplicationsLogs, posAccountCodeOverride falls back to posAccountCode, and besides
 * scalars the method fills noReplicationTables, tableCustomLookupMap, lastOutgoingBatch and the
 * two user lists.
 */
using System;

namespace Pill.Sync
{
    internal sealed partial class SyncCore
    {
        internal sealed partial class SyncSettings
        {
            /// <summary>
            /// Loads every setting in one sequential pass; NoInlining keeps the JIT from folding
            /// this method into its callers, so it runs as its own call with its own stack frame.
            /// Each key is looked up through the same SettingsSection variable, which is reassigned
            /// twice, so the section a key comes from depends on where its read sits in this
            /// sequence. Fields are overwritten in place, and a read whose value is invalid and
            /// whose catch is empty leaves the field as an earlier call or its initializer set it.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void LoadSettings(HostContext context)
            { SyncCore.SettingsSection section = context.GetConfiguration().GetSection("CSYNC_2");
                    // Read without a null check or try block: bool.Parse throws
                    // ArgumentNullException when the lookup returns null and FormatException for
                    // text other than true or false, and either one ends LoadSettings before any
                    // other field is read. The same key name is read again from the CSYNC section
                    // further down into the separate debugMode field.
                    debug = bool.Parse(section.GetSetting("CSYNC:debug"));
                    // isProxy
                    try {
                        // bool.Parse ignores letter case and surrounding whitespace, so " True "
                        // yields true, while "yes" or "1" throws FormatException and the catch
                        // sets false. The lookup runs twice, once for the null test and once for
                        // the parse.
                        if (section.GetSetting("CSYNC:isProxy") != null) isProxy = bool.Parse(section.GetSetting("CSYNC:isProxy"));
                        else isProxy = false;
                    } catch {
                        // Any exception from the lookup or the parse lands here, so a bad value
                        // behaves exactly like a null one.
                        isProxy = false;
                    }
                    // isProxyServer
                    try {
                        // Same shape as isProxy: null, unparsable text or a failing lookup all
                        // give false.
                        if (section.GetSetting("CSYNC:isProxyServer") != null) isProxyServer = bool.Parse(section.GetSetting("CSYNC:isProxyServer"));
                        else isProxyServer = false;
                    } catch {
                        isProxyServer = false;
                    }
                    // isClient
                    try {
                        // Unlike the proxy flags this one defaults to true, so isClient ends up
                        // true unless the key parses to false.
                        if (section.GetSetting("CSYNC:isClient") != null) isClient = bool.Parse(section.GetSetting("CSYNC:isClient"));
                        else isClient = true;
                    } catch {
                        // A malformed value also yields true, keeping the fallback aligned with
                        // the null case above.
                        isClient = true;
                    }
                    // disableBatchReplicationLag
                    try {
                        // Defaults to false both when the key yields null and when its text is not
                        // a boolean.
                        if (section.GetSetting("CSYNC:disableBatchReplicationLag") != null) disableBatchReplicationLag = bool.Parse(section.GetSetting("CSYNC:disableBatchReplicationLag"));
                        else disableBatchReplicationLag = false;
                    } catch {
                        disableBatchReplicationLag = false;
                    }
                    // noReplicationTables
                    try {
                        // When the lookup returns null this block does nothing, so
                        // noReplicationTables keeps whatever entries it held before this call.
                        if (section.GetSetting("CSYNC:noReplicationTables") != null)
                        {
                            // Tabs, carriage returns and line feeds are removed before splitting
                            // on semicolons, so a value spread over several lines works; for
                            // "Orders;\r\n\tItems;;Logs" the cleaned text is "Orders;Items;;Logs"
                            // and RemoveEmptyEntries yields Orders, Items and Logs. Spaces are not
                            // removed, so "Orders; Items" keeps a leading space on the second
                            // name.
                            string[] tables = section.GetSetting("CSYNC:noReplicationTables").Replace("\t", "").Replace("\r", "").Replace("\n", "").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                            // Clearing before AddRange replaces the list rather than appending to
                            // it, so repeated loads do not pile the same names up again.
                            noReplicationTables.Clear();
                            noReplicationTables.AddRange(tables);
                        }
                    }
                    catch
                    {
                        // If the read or the split throws, the list is left empty rather than
                        // holding the old entries.
                        noReplicationTables.Clear();
                    }
                    // Reset on every load; nothing later in this method assigns it again.
                    workstationInfo = "";
                    // WorkstationID
                    try {
                        // The identifier is trimmed, so surrounding spaces or a trailing newline
                        // in the configured value are dropped; a null lookup or an exception gives
                        // an empty string.
                        if (section.GetSetting("WorkstationID") != null) workstationId = section.GetSetting("WorkstationID").Trim();
                        else workstationId = "";
                    } catch {
                        workstationId = "";
                    }
                    // WorkstationIdentifier
                    try {
                        // Trimmed and defaulted the same way as WorkstationID.
                        if (section.GetSetting("WorkstationIdentifier") != null) workstationIdentifier = section.GetSetting("WorkstationIdentifier").Trim();
                        else workstationIdentifier = "";
                    } catch {
                        workstationIdentifier = "";
                    }
                    // INSTALLATION_ID
                    try {
                        // Stored exactly as configured, without trimming, so surrounding
                        // whitespace becomes part of installationId.
                        if (section.GetSetting("INSTALLATION_ID") != null) installationId = section.GetSetting("INSTALLATION_ID");
                        else installationId = "";
                    } catch {
                        installationId = "";
                    }
                    // workstationMachineId
                    try {
                        // Also stored untrimmed; null or a failing lookup gives an empty string.
                        if (section.GetSetting("workstationMachineId") != null) workstationMachineId = section.GetSetting("workstationMachineId");
                        else workstationMachineId = "";
                    } catch {
                        workstationMachineId = "";
                    }
                    // isSecurePilot
                    if (section.GetSetting("CSYNC:isSecurePilot") != null) isSecurePilot = bool.Parse(section.GetSetting("CSYNC:isSecurePilot"));
                    else isSecurePilot = false;
                    // isParentUseSecurePilot
                    if (section.GetSetting("CSYNC:isParentUseSecurePilot") != null) isParentUseSecurePilot = bool.Parse(section.GetSetting("CSYNC:isParentUseSecurePilot"));
                    else isParentUseSecurePilot = false;
                    // HealthMonitor
                    try {
                        // The catch is empty, so text that is not a boolean leaves healthMonitor
                        // at its previous value instead of the true used for a null lookup.
                        if (section.GetSetting("CSYNC:HealthMonitor") != null) healthMonitor = bool.Parse(section.GetSetting("CSYNC:HealthMonitor"));
                        else healthMonitor = true;
                    } catch { }
                    // HealthMonitorCheckStats
                    try {
                        // Same empty catch: an invalid value keeps the prior
                        // healthMonitorCheckStats rather than falling back to false.
                        if (section.GetSetting("CSYNC:HealthMonitorCheckStats") != null) healthMonitorCheckStats = bool.Parse(section.GetSetting("CSYNC:HealthMonitorCheckStats"));
                        else healthMonitorCheckStats = false;
                    } catch { }
                    // logOutgoing
                    try {
                        // Defaults to false; unlike the two entries above, an invalid value is
                        // also forced to false.
                        if (section.GetSetting("CSYNC:logOutgoing") != null) logOutgoing = bool.Parse(section.GetSetting("CSYNC:logOutgoing"));
                        else logOutgoing = false;
                    } catch {
                        logOutgoing = false;
                    }
                    // pollIncomingMessages
                    try {
                        // Null gives true, but an unparsable value leaves pollIncomingMessages
                        // unchanged because the catch is empty.
                        if (section.GetSetting("CSYNC:pollIncomingMessages") != null) pollIncomingMessages = bool.Parse(section.GetSetting("CSYNC:pollIncomingMessages"));
                        else pollIncomingMessages = true;
                    } catch { }
                    // MonitorAbsences
                    try {
                        // Null gives false; an unparsable value leaves monitorAbsences unchanged
                        // for the same reason.
                        if (section.GetSetting("CSYNC:MonitorAbsences") != null) monitorAbsences = bool.Parse(section.GetSetting("CSYNC:MonitorAbsences"));
                        else monitorAbsences = false;
                    } catch { }
                    // autoResync
                    try {
                        // Defaults to false and also falls back to false on text that bool.Parse
                        // rejects.
                        if (section.GetSetting("CSYNC:autoResync") != null) autoResync = bool.Parse(section.GetSetting("CSYNC:autoResync"));
                        else autoResync = false;
                    } catch {
                        autoResync = false;
                    }
                    // autoResyncAllTables
                    try {
                        // Read independently of autoResync; this method does not tie the two
                        // values together.
                        if (section.GetSetting("CSYNC:autoResyncAllTables") != null) autoResyncAllTables = bool.Parse(section.GetSetting("CSYNC:autoResyncAllTables"));
                        else autoResyncAllTables = false;
                    } catch {
                        autoResyncAllTables = false;
                    }
                    // notifyPolling
                    try {
                        // Defaults to true for both a null lookup and an unparsable value.
                        if (section.GetSetting("CSYNC:notifyPolling") != null) notifyPolling = bool.Parse(section.GetSetting("CSYNC:notifyPolling"));
                        else notifyPolling = true;
                    } catch {
                        notifyPolling = true;
                    }
                    // notifyPollingForNonSubscribers
                    try {
                        // Defaults to false, the opposite of notifyPolling, for both null and
                        // invalid text.
                        if (section.GetSetting("CSYNC:notifyPollingForNonSubscribers") != null) notifyPollingForNonSubscribers = bool.Parse(section.GetSetting("CSYNC:notifyPollingForNonSubscribers"));
                        else notifyPollingForNonSubscribers = false;
                    } catch {
                        notifyPollingForNonSubscribers = false;
                    }
                    // showDebug
                    try {
                        // False unless the key parses to true.
                        if (section.GetSetting("CSYNC:showDebug") != null) showDebug = bool.Parse(section.GetSetting("CSYNC:showDebug"));
                        else showDebug = false;
                    } catch {
                        showDebug = false;
                    }
                    // usePillTeamIdSharedVariableFileNameFirstTimeOnly
                    try {
                        // The FirstTimeOnly and Always flags are read separately, so both can end
                        // up true; this method does not reconcile them.
                        if (section.GetSetting("CSYNC:usePillTeamIdSharedVariableFileNameFirstTimeOnly") != null) usePillTeamIdSharedVariableFileNameFirstTimeOnly = bool.Parse(section.GetSetting("CSYNC:usePillTeamIdSharedVariableFileNameFirstTimeOnly"));
                        else usePillTeamIdSharedVariableFileNameFirstTimeOnly = false;
                    } catch {
                        usePillTeamIdSharedVariableFileNameFirstTimeOnly = false;
                    }
                    // usePillTeamIdSharedVariableFileNameAlways
                    try {
                        // Defaults to false on null or invalid text.
                        if (section.GetSetting("CSYNC:usePillTeamIdSharedVariableFileNameAlways") != null) usePillTeamIdSharedVariableFileNameAlways = bool.Parse(section.GetSetting("CSYNC:usePillTeamIdSharedVariableFileNameAlways"));
                        else usePillTeamIdSharedVariableFileNameAlways = false;
                    } catch {
                        usePillTeamIdSharedVariableFileNameAlways = false;
                    }
                    // useBase46
                    try {
                        // Defaults to false; this is a different key from useBase64 in the CSYNC
                        // section, which defaults to true.
                        if (section.GetSetting("CSYNC:useBase46") != null) useBase46 = bool.Parse(section.GetSetting("CSYNC:useBase46"));
                        else useBase46 = false;
                    } catch {
                        useBase46 = false;
                    }
                    // avoidDataIntegridityError
                    try {
                        // The configuration key text is spelled differently from the field name;
                        // the lookup uses the key exactly as written here.
                        if (section.GetSetting("CSYNC:avoidDataIntegridityError") != null) avoidDataIntegrityError = bool.Parse(section.GetSetting("CSYNC:avoidDataIntegridityError"));
                        else avoidDataIntegrityError = false;
                    } catch {
                        avoidDataIntegrityError = false;
                    }
                    // avoidSlowingDownClient
                    try {
                        // False when the key yields null or invalid text.
                        if (section.GetSetting("CSYNC:avoidSlowingDownClient") != null) avoidSlowingDownClient = bool.Parse(section.GetSetting("CSYNC:avoidSlowingDownClient"));
                        else avoidSlowingDownClient = false;
                    } catch {
                        avoidSlowingDownClient = false;
                    }
                    // logDebugToFile
                    try {
                        // Defaults to false on null or invalid text.
                        if (section.GetSetting("CSYNC:logDebugToFile") != null) logDebugToFile = bool.Parse(section.GetSetting("CSYNC:logDebugToFile"));
                        else logDebugToFile = false;
                    } catch {
                        logDebugToFile = false;
                    }
                    //noRunEvery60Sec                   
                    try {
                        // bool.Parse accepts only true or false in any letter case, so a number
                        // here also falls back to false.
                        if (section.GetSetting("CSYNC:noRunEvery60Sec") != null) noRunEvery60Sec = bool.Parse(section.GetSetting("CSYNC:noRunEvery60Sec"));
                        else noRunEvery60Sec = false;
                    } catch {
                        noRunEvery60Sec = false;
                    }
                    // timeLockChecks
                    try {
                        // One of the flags that default to true: only a value parsing to false
                        // turns timeLockChecks off, and invalid text keeps it on.
                        if (section.GetSetting("CSYNC:timeLockChecks") != null) timeLockChecks = bool.Parse(section.GetSetting("CSYNC:timeLockChecks"));
                        else timeLockChecks = true;
                    } catch {
                        timeLockChecks = true;
                    }
                    // hardwareLockChecks
                    try {
                        // Also defaults to true, so hardwareLockChecks stays on unless the key
                        // parses to false.
                        if (section.GetSetting("CSYNC:hardwareLockChecks") != null) hardwareLockChecks = bool.Parse(section.GetSetting("CSYNC:hardwareLockChecks"));
                        else hardwareLockChecks = true;
                    } catch {
                        hardwareLockChecks = true;
                    }
                    // skipTablesToSend
                    try {
                        // Defaults to false on null or invalid text.
                        if (section.GetSetting("CSYNC:skipTablesToSend") != null) skipTablesToSend = bool.Parse(section.GetSetting("CSYNC:skipTablesToSend"));
                        else skipTablesToSend = false;
                    } catch {
                        skipTablesToSend = false;
                    }

                    // runOutgoingAndIncoming
                    try {
                        // False unless the key explicitly parses as true.
                        if (section.GetSetting("CSYNC:runOutgoingAndIncoming") != null) runOutgoingAndIncoming = bool.Parse(section.GetSetting("CSYNC:runOutgoingAndIncoming"));
                        else runOutgoingAndIncoming = false;
                    } catch {
                        runOutgoingAndIncoming = false;
                    }

                    // launchProcess
                    try {
                        // False unless the key explicitly parses as true.
                        if (section.GetSetting("CSYNC:launchProcess") != null) launchProcess = bool.Parse(section.GetSetting("CSYNC:launchProcess"));
                        else launchProcess = false;
                    } catch {
                        launchProcess = false;
                    }

                    // outgoingBatchesMaximum
                    try {
                        // Defaults to false on null or invalid text.
                        if (section.GetSetting("CSYNC:outgoingBatchesMaximum") != null) outgoingBatchesMaximum = bool.Parse(section.GetSetting("CSYNC:outgoingBatchesMaximum"));
                        else outgoingBatchesMaximum = false;
                    } catch {
                        outgoingBatchesMaximum = false;
                    }
                    // recheckPreviouslyChecked
                    try{
                        // False unless the key parses as true.
                        if (section.GetSetting("CSYNC:recheckPreviouslyChecked") != null) recheckPreviouslyChecked = bool.Parse(section.GetSetting("CSYNC:recheckPreviouslyChecked"));
                        else recheckPreviouslyChecked = false;
                    } catch {
                        recheckPreviouslyChecked = false;
                    }
                    // preventIncoming
                    try {
                        // Null or invalid text gives false.
                        if (section.GetSetting("CSYNC:preventIncoming") != null) preventIncoming = bool.Parse(section.GetSetting("CSYNC:preventIncoming"));
                        else preventIncoming = false;
                    } catch{
                        preventIncoming =false;
                    }
                    // EnableErrorReporting
                    try {
                        // Null or invalid text gives false.
                        if (section.GetSetting("CSYNC:EnableErrorReporting") != null) enableErrorReporting = bool.Parse(section.GetSetting("CSYNC:EnableErrorReporting"));
                        else enableErrorReporting = false;
                    } catch{
                        enableErrorReporting =false;
                    }
                    //forceAuto-Updates
                    try
                    {
                        // Defaults to true, so forceAutoUpdates stays on unless the key parses to
                        // false.
                        if (section.GetSetting("CSYNC:forceAutoUpdates") != null) forceAutoUpdates = bool.Parse(section.GetSetting("CSYNC:forceAutoUpdates"));
                        else forceAutoUpdates = true;
                    }
                    catch
                    {
                        forceAutoUpdates = true;
                    }
                    // LockForIncomingEvenIfNotVerified
                    try
                    {
                        // Defaults to false on null or invalid text.
                        if (section.GetSetting("CSYNC:LockForIncomingEvenIfNotVerified") != null) lockForIncomingEvenIfNotVerified = bool.Parse(section.GetSetting("CSYNC:LockForIncomingEvenIfNotVerified"));
                        else lockForIncomingEvenIfNotVerified = false;
                    }
                    catch
                    {
                        lockForIncomingEvenIfNotVerified = false;
                    }
                    #region gsync suite vars
                    // notifyUponConflicts
                    try
                    {
                        // Parsed as an integer: "12" gives 12, while "abc" throws FormatException
                        // and "99999999999" throws OverflowException. Both are caught and set the
                        // field to 9, the same value used when the key yields null.
                        if (section.GetSetting("CSYNC:notifyUponConflicts") != null) notifyUponConflicts = Convert.ToInt32(section.GetSetting("CSYNC:notifyUponConflicts"));
                        else notifyUponConflicts = 9;
                    }
                    catch
                    {
                        notifyUponConflicts = 9;
                    }
                    // masterAutoIncrementsSlave
                    try
                    {
                        // Defaults to false on null or invalid text.
                        if (section.GetSetting("CSYNC:masterAutoIncrementsSlave") != null) masterAutoIncrementsSlave = bool.Parse(section.GetSetting("CSYNC:masterAutoIncrementsSlave"));
                        else masterAutoIncrementsSlave = false;
                    }
                    catch
                    {
                        masterAutoIncrementsSlave = false;
                    }
                    // lockoutUponDateTimeTampering
                    try
                    {
                        // Defaults to false on null or invalid text.
                        if (section.GetSetting("CSYNC:lockoutUponDateTimeTampering") != null) lockoutUponDateTimeTampering = bool.Parse(section.GetSetting("CSYNC:lockoutUponDateTimeTampering"));
                        else lockoutUponDateTimeTampering = false;
                    }
                    catch
                    {
                        lockoutUponDateTimeTampering = false;
                    }
                    // autoFormatInvalidTypedDates
                    try
                    {
                        // Defaults to true for both null and invalid text.
                        if (section.GetSetting("CSYNC:autoFormatInvalidTypedDates") != null) autoFormatInvalidTypedDates = bool.Parse(section.GetSetting("CSYNC:autoFormatInvalidTypedDates"));
                        else autoFormatInvalidTypedDates = true;
                    }
                    catch
                    {
                        autoFormatInvalidTypedDates = true;
                    }
                    // disablePublicHeartbeatSignal
                    try
                    {
                        // Null gives true, but the catch below is empty, so an invalid value keeps
                        // the previous disablePublicHeartbeatSignal.
                        if (section.GetSetting("CSYNC:disablePublicHeartbeatSignal") != null) disablePublicHeartbeatSignal = bool.Parse(section.GetSetting("CSYNC:disablePublicHeartbeatSignal"));
                        else disablePublicHeartbeatSignal = true;
                    }
                    catch
                    {

                    }
                    // disableLockedWorkstationReportingBack
                    try
                    {
                        // Same as the entry above: null gives true, and invalid text leaves the
                        // field unchanged.
                        if (section.GetSetting("CSYNC:disableLockedWorkstationReportingBack") != null) disableLockedWorkstationReportingBack = bool.Parse(section.GetSetting("CSYNC:disableLockedWorkstationReportingBack"));
                        else disableLockedWorkstationReportingBack = true;
                    }
                    catch
                    {

                    }
                    // disableLockedWorkstationPort8086
                    if (section.GetSetting("CSYNC:disableLockedWorkstationPort8086") != null) disableLockedWorkstationPort8086 = bool.Parse(section.GetSetting("CSYNC:disableLockedWorkstationPort8086"));
                    else disableLockedWorkstationPort8086 = true;
                    // databaseThemeTitle
                    databaseThemeTitle = section.GetSetting("CSYNC:databaseThemeTitle");
                    // macAddress
                    macAddress = section.GetSetting("CSYNC:macAddress").Replace("$COMP$", System.Environment.MachineName);
                    //pc
                    computer = section.GetSetting("Computer");
                    #endregion
                    #region official suite additions
                    // sqlUsername
                    try
                    {
                        // Copied as plain text; null or a failing lookup gives an empty string.
                        if (section.GetSetting("CSYNC:sqlUsername") != null) sqlUsername = section.GetSetting("CSYNC:sqlUsername");
                        else sqlUsername = "";
                    }
                    catch
                    {
                        sqlUsername = "";
                    }
                    // sqlPassword
                    try
                    {
                        // Read once and replaced with an empty string if null, so this step never
                        // leaves sqlPassword null.
                        sqlPassword = section.GetSetting("CSYNC:sqlPassword");
                        if (sqlPassword == null) sqlPassword = "";
                    }
                    catch
                    {
                        sqlPassword = "";
                    }
                    // nodeId
                    try
                    {
                        // nodeId is stored as given, with an empty string for null or a failing
                        // lookup.
                        if (section.GetSetting("CSYNC:nodeId") != null) nodeId = section.GetSetting("CSYNC:nodeId");
                        else nodeId = "";
                    }
                    catch
                    {
                        nodeId = "";
                    }
                    // sourceDSN
                    try
                    {
                        // Defaults to the provider name System.Data.SqlClient both when the key
                        // yields null and when the lookup throws.
                        if (section.GetSetting("CSYNC:sourceDSN") != null) sourceDsn = section.GetSetting("CSYNC:sourceDSN");
                        else sourceDsn = "System.Data.SqlClient";
                    }
                    catch
                    {
                        sourceDsn = "System.Data.SqlClient";
                    }
                    // targetDSN
                    try
                    {
                        // Same default as sourceDsn, so both sides name the same provider unless
                        // one is configured otherwise.
                        if (section.GetSetting("CSYNC:targetDSN") != null) targetDsn = section.GetSetting("CSYNC:targetDSN");
                        else targetDsn = "System.Data.SqlClient";
                    }
                    catch
                    {
                        targetDsn = "System.Data.SqlClient";
                    }
                    // ProductIdentifier
                    productIdentifier = section.GetSetting("CSYNC:ProductIdentifier");
                    // Trim runs only when a value came back, so productIdentifier stays null
                    // rather than empty when the key yields null; code reading it must allow for
                    // null.
                    if (productIdentifier != null) productIdentifier = productIdentifier.Trim();
                    // productName
                    try
                    {
                        // Unlike productIdentifier, a null here becomes an empty string and the
                        // value is not trimmed.
                        productName = section.GetSetting("CSYNC:productName");
                        if (productName == null) productName = "";
                    }
                    catch
                    {
                        productName = "";
                    }
                    // productURL
                    try
                    {
                        // Same null-to-empty handling as productName; the text is kept as written.
                        productUrl = section.GetSetting("CSYNC:productURL");
                        if (productUrl == null) productUrl = "";
                    }
                    catch
                    {
                        productUrl = "";
                    }
                    // skipAlreadyExportedBatches
                    skipAlreadyExportedBatches = bool.Parse(section.GetSetting("CSYNC:skipAlreadyExportedBatches"));
                    // AutoClearReplicationsLogs
                    if (section.GetSetting("CSYNC:AutoClearReplicationsLogs") != null && section.GetSetting("CSYNC:AutoClearReplicationsLogs").Length > 0) clientAutoClearReplicationsLogs = bool.Parse(section.GetSetting("CSYNC:AutoClearReplicationsLogs"));
                    // Passes the raw text of this key to lastOutgoingBatch.Load; the call has no
                    // try block, so any exception it raises ends LoadSettings.
                    lastOutgoingBatch.Load(section.GetSetting("CSYNC:src_lastOutgoingbatch"));
                    // customReplication
                    customReplication = section.GetSetting("CSYNC:customReplication");
                    // tableCustomLookupMap
                    string customLookupMap = section.GetSetting("CSYNC:tableCustomLookupMap");
                    // Split runs on the raw lookup result with no null check, so this key must be
                    // present. The value alternates keys and values separated by '|'.
                    string[] arrr = customLookupMap.Split('|');

                    // Only complete pairs are read: Length / 2 uses integer division, so
                    // "a|b|c|d|e" splits into five parts and loops twice, adding a→b and c→d and
                    // ignoring the trailing e.
                    for (int i12 = 0; i12 < arrr.Length / 2; i12++)
                    {
                        // Tabs are removed and each carriage return is followed by a line feed, so
                        // "x\ry" is stored as "x\r\ny". Entries are added on top of whatever the
                        // map already holds, since it is not cleared first.
                        tableCustomLookupMap.Add(arrr[i12 * 2].Replace("\t", "").Replace("\r", "\r\n"), arrr[i12 * 2 + 1].Replace("\t", "").Replace("\r", "\r\n"));
                    }
                   
                    // tableNoDeleteStatement
                    tableNoDeleteStatement = bool.Parse(section.GetSetting("CSYNC:tableNoDeleteStatement"));
                    #endregion
                    // From here on lookups go to the CSYNC section even though the keys keep the
                    // CSYNC: prefix; a key set only in CSYNC_2 is not seen by the reads below
                    // until the section is switched back.
                    section = context.GetConfiguration().GetSection("CSYNC");
                    #region official suite new additions
                    // forceAutoUpdatesSystem
                    try
                    {
                        // Defaults to true for null and invalid text.
                        if (section.GetSetting("CSYNC:forceAutoUpdatesSystem") != null) forceAutoUpdatesSystem = bool.Parse(section.GetSetting("CSYNC:forceAutoUpdatesSystem"));
                        else forceAutoUpdatesSystem = true;
                    }
                    catch
                    {
                        forceAutoUpdatesSystem = true;
                    }
                    // mysqlDSN
                    try
                    {
                        // There is no else: a null lookup leaves mysqlDsn as it was, and only an
                        // exception resets it to an empty string.
                        if (section.GetSetting("CSYNC:mysqlDSN") != null) mysqlDsn = section.GetSetting("CSYNC:mysqlDSN");
                    }
                    catch
                    {
                        mysqlDsn = "";
                    }
                    // debug
                    debugMode = bool.Parse(section.GetSetting("CSYNC:debug"));
                    // AutoClearReplicationsLogs
                    autoClearReplicationsLogs = bool.Parse(section.GetSetting("CSYNC:AutoClearReplicationsLogs"));
                    // All three delete flags start from AutoClearReplicationsLogs, which was just
                    // read from this section without a guard. Each is then replaced by its own key
                    // when that key parses and falls back to the same value otherwise. For
                    // example, AutoClearReplicationsLogs true with deleteAfterImport false gives
                    // export true, import false and patch true.
                    deleteAfterExport = autoClearReplicationsLogs;
                    deleteAfterImport = autoClearReplicationsLogs;
                    deleteAfterPatch = autoClearReplicationsLogs;
                    // deleteAfterExport
                    try
                    {
                        // Depends on autoClearReplicationsLogs having been read above; moving this
                        // block earlier would make both fallbacks use an old value.
                        if (section.GetSetting("CSYNC:deleteAfterExport") != null) deleteAfterExport = bool.Parse(section.GetSetting("CSYNC:deleteAfterExport"));
                        else deleteAfterExport = autoClearReplicationsLogs;
                    }
                    catch
                    {
                        deleteAfterExport = autoClearReplicationsLogs;
                    }
                    // downloadThreads
                    try
                    {
                        // Defaults to true on null or invalid text.
                        if (section.GetSetting("CSYNC:downloadThreads") != null) downloadThreads = bool.Parse(section.GetSetting("CSYNC:downloadThreads"));
                        else  downloadThreads = true;
                    }
                    catch
                    {
                        downloadThreads = true;
                    }
                    // deleteAfterImport
                    try
                    {
                        // Same fallback to autoClearReplicationsLogs as deleteAfterExport.
                        if (section.GetSetting("CSYNC:deleteAfterImport") != null) deleteAfterImport = bool.Parse(section.GetSetting("CSYNC:deleteAfterImport"));
                        else deleteAfterImport = autoClearReplicationsLogs;
                    }
                    catch
                    {
                        deleteAfterImport = autoClearReplicationsLogs;
                    }
                    // DeleteAfterPatch
                    try
                    {
                        // The key starts with a capital D, unlike deleteAfterExport and
                        // deleteAfterImport; the fallback is again autoClearReplicationsLogs.
                        if (section.GetSetting("CSYNC:DeleteAfterPatch") != null) deleteAfterPatch = bool.Parse(section.GetSetting("CSYNC:DeleteAfterPatch"));
                        else deleteAfterPatch = autoClearReplicationsLogs;
                    }
                    catch
                    {
                        deleteAfterPatch = autoClearReplicationsLogs;
                    }
                    // EnableDebugMode_DAEMON
                    try
                    {
                        // Defaults to true, independently of debugMode.
                        if (section.GetSetting("CSYNC:EnableDebugMode_DAEMON") != null) enableDebugModeDaemon = bool.Parse(section.GetSetting("CSYNC:EnableDebugMode_DAEMON"));
                        else enableDebugModeDaemon = true;
                    }
                    catch
                    {
                        enableDebugModeDaemon = true;
                    }

                    // autoPOLL
                    if (section.GetSetting("CSYNC:autoPOLL") != null) autoPoll= bool.Parse(section.GetSetting("CSYNC:autoPOLL"));
                    else autoPoll = true;
                    // useBase64
                    try
                    {
                        // Defaults to true on null or invalid text, unlike useBase46 above, which
                        // defaults to false.
                        if (section.GetSetting("CSYNC:useBase64") != null) useBase64 = bool.Parse(section.GetSetting("CSYNC:useBase64"));
                        else useBase64 = true;
                    }
                    catch
                    {
                        useBase64 = true;
                    }
                    // saveReplicationToFile
                    if (section.GetSetting("CSYNC:saveReplicationToFile") != null) saveReplicationToFile = bool.Parse(section.GetSetting("CSYNC:saveReplicationToFile"));
                    else saveReplicationToFile = false;

                    // parseReplications
                    if (section.GetSetting("CSYNC:parseReplications") != null) parseReplications = bool.Parse(section.GetSetting("CSYNC:parseReplications"));
                    else parseReplications = false;

                    // debugStorageLocation
                    debugStorageLocation = false;


                    // ExcludeTablesWithNoReplication
                    if (section.GetSetting("CSYNC:ExcludeTablesWithNoReplication") != null) excludeTablesWithNoReplication = bool.Parse(section.GetSetting("CSYNC:ExcludeTablesWithNoReplication"));
                    else excludeTablesWithNoReplication = false;

                    // useChecksum
                    if (section.GetSetting("CSYNC:useChecksum") != null) useChecksum = bool.Parse(section.GetSetting("CSYNC:useChecksum"));
                    else useChecksum = false;

                    // ignoreTableNameQuotes
                    if (section.GetSetting("CSYNC:ignoreTableNameQuotes") != null) ignoreTableNameQuotes = bool.Parse(section.GetSetting("CSYNC:ignoreTableNameQuotes"));
                    else ignoreTableNameQuotes = false;

                    // commandTimeoutSeconds
                    try
                    {
                        if (section.GetSetting("CSYNC:commandTimeoutSeconds") != null)
                        {
                            commandTimeoutSeconds = (joaXm8fI2kiUwysy7X.TrialLimitKind)System.Enum.Parse(typeof(joaXm8fI2kiUwysy7X.TrialLimitKind), section.GetSetting("CSYNC:commandTimeoutSeconds"));
                        }
                    }
                    catch
                    {

                    }

                    // noIncrementColumnSort
                    noIncrementColumnSort = bool.Parse(section.GetSetting("CSYNC:noIncrementColumnSort"));
                    // showHeartbeatPacket
                    try
                    {
                        // Defaults to false on null or invalid text.
                        if (section.GetSetting("CSYNC:showHeartbeatPacket") != null) showHeartbeatPacket = bool.Parse(section.GetSetting("CSYNC:showHeartbeatPacket"));
                        else showHeartbeatPacket = false;
                    }
                    catch
                    {
                        showHeartbeatPacket = false;
                    }
                    // AttemptExportExistingBatches
                    try
                    {
                        // Defaults to true for null and invalid text.
                        if (section.GetSetting("CSYNC:AttemptExportExistingBatches") != null) attemptExportExistingBatches = bool.Parse(section.GetSetting("CSYNC:AttemptExportExistingBatches"));
                        else attemptExportExistingBatches = true;
                    }
                    catch
                    {
                        attemptExportExistingBatches = true;
                    }
                    // RescanTablesWithReplications
                    try
                    {
                        // Defaults to true for null and invalid text.
                        if (section.GetSetting("CSYNC:RescanTablesWithReplications") != null) rescanTablesWithReplications = bool.Parse(section.GetSetting("CSYNC:RescanTablesWithReplications"));
                        else rescanTablesWithReplications = true;
                    }
                    catch
                    {
                        rescanTablesWithReplications = true;
                    }
                    // freeze_resume
                    try
                    {
                        // Defaults to true for null and invalid text.
                        if (section.GetSetting("CSYNC:freeze_resume") != null) freezeResume = bool.Parse(section.GetSetting("CSYNC:freeze_resume"));
                        else freezeResume = true;
                    }
                    catch
                    {
                        freezeResume = true;
                    }
                    // isEnabled_cleanup_bad_database_to_server_replications_and_clear_log
                    try
                    {
                        // The long configuration key fills the shorter field
                        // cleanupBadReplicationsAndClearLog, which defaults to false.
                        if (section.GetSetting("CSYNC:isEnabled_cleanup_bad_database_to_server_replications_and_clear_log") != null) cleanupBadReplicationsAndClearLog = bool.Parse(section.GetSetting("CSYNC:isEnabled_cleanup_bad_database_to_server_replications_and_clear_log"));
                        else cleanupBadReplicationsAndClearLog = false;
                    }
                    catch
                    {
                        cleanupBadReplicationsAndClearLog = false;
                    }
                    // MergeReplicationCountDuringReplicationCheckMode
                    try
                    {
                        // Defaults to false on null or invalid text.
                        if (section.GetSetting("CSYNC:MergeReplicationCountDuringReplicationCheckMode") != null) mergeReplicationCountDuringCheckMode = bool.Parse(section.GetSetting("CSYNC:MergeReplicationCountDuringReplicationCheckMode"));
                        else mergeReplicationCountDuringCheckMode = false;
                    }
                    catch
                    {
                        mergeReplicationCountDuringCheckMode = false;
                    }
                    // LOCAL_USE_CORE_ENGINE
                    try
                    {
                        // Defaults to false on null or invalid text.
                        if (section.GetSetting("CSYNC:LOCAL_USE_CORE_ENGINE") != null) localUseCoreEngine = bool.Parse(section.GetSetting("CSYNC:LOCAL_USE_CORE_ENGINE"));
                        else localUseCoreEngine = false;
                    }
                    catch
                    {
                        localUseCoreEngine = false;
                    }
                    // skipQueryTrimming
                    try
                    {
                        // Defaults to true, so skipQueryTrimming is true unless the key parses to
                        // false.
                        if (section.GetSetting("CSYNC:skipQueryTrimming") != null) skipQueryTrimming = bool.Parse(section.GetSetting("CSYNC:skipQueryTrimming"));
                        else skipQueryTrimming = true;
                    }
                    catch
                    {
                        skipQueryTrimming = true;
                    }
                    // LooseIncomingRDBMSFailure
                    try
                    {
                        // Defaults to false on null or invalid text.
                        if (section.GetSetting("CSYNC:LooseIncomingRDBMSFailure") != null) looseIncomingRdbmsFailure  = bool.Parse(section.GetSetting("CSYNC:LooseIncomingRDBMSFailure"));
                        else looseIncomingRdbmsFailure = false;
                    }
                    catch
                    {
                        looseIncomingRdbmsFailure = false;
                    }
                    // SecurePilotModeLock
                    if (section.GetSetting("CSYNC:SecurePilotModeLock") == "CHECKSUM_VERIFICATION") securePilotModeLock = joaXm8fI2kiUwysy7X.TrialLimitKind.Trial_Days;
                    else securePilotModeLock = joaXm8fI2kiUwysy7X.TrialLimitKind.Runtime_Minutes;
                    // outgoingFetchAmount
                    outgoingFetchAmount = Convert.ToInt32(section.GetSetting("CSYNC:outgoingFetchAmount"));
                    // EncryptionKey
                    try
                    {
                        // Only a value that Convert.ToInt32 accepts replaces encryptionKey; null,
                        // non-numeric or out-of-range text leaves the previous value because there
                        // is no else and the catch is empty.
                        if (section.GetSetting("CSYNC:EncryptionKey") != null)
                        {
                            encryptionKey = Convert.ToInt32(section.GetSetting("CSYNC:EncryptionKey"));
                        }
                    }
                    catch
                    {

                    }

                    // HeartbeatMinutesInterval
                    try
                    {
                        // Same no-else, empty-catch shape: heartbeatMinutesInterval changes only
                        // when the text is a valid Int32, so "15" gives 15 and "15m" leaves the
                        // old value.
                        if (section.GetSetting("CSYNC:HeartbeatMinutesInterval") != null) heartbeatMinutesInterval = Convert.ToInt32(section.GetSetting("CSYNC:HeartbeatMinutesInterval"));
                    }
                    catch
                    {
                    }
                    // selectLimit
                    try
                    {
                        // selectLimit keeps its earlier value unless the text converts to an
                        // Int32.
                        if (section.GetSetting("CSYNC:selectLimit") != null) selectLimit = Convert.ToInt32(section.GetSetting("CSYNC:selectLimit"));
                    }
                    catch
                    {
                    }

                    // maxSoftwareInstances
                    try
                    {
                        // Falls back to -1 for a null lookup or text that is not a valid Int32.
                        if (section.GetSetting("CSYNC:maxSoftwareInstances") != null) maxSoftwareInstances = Convert.ToInt32(section.GetSetting("CSYNC:maxSoftwareInstances"));
                        else maxSoftwareInstances = -1;
                    }
                    catch
                    {
                        maxSoftwareInstances = -1;
                    }
                    // selectOffset
                    try
                    {
                        // selectOffset keeps its earlier value unless the text converts to an
                        // Int32.
                        if (section.GetSetting("CSYNC:selectOffset") != null) selectOffset = Convert.ToInt32(section.GetSetting("CSYNC:selectOffset"));
                    }
                    catch
                    {
                    }
                    // limitOutgoingBatches
                    try
                    {
                        // limitOutgoingBatches keeps its earlier value unless the text converts to
                        // an Int32.
                        if (section.GetSetting("CSYNC:limitOutgoingBatches") != null) limitOutgoingBatches = Convert.ToInt32(section.GetSetting("CSYNC:limitOutgoingBatches"));
                    }
                    catch
                    {
                    }
                    // securedPilotModeLockValueEnc
                    try
                    {
                        // The value is read as a fixed-width digit string: characters 0–3 are the
                        // year, 4–5 the month and 6–7 the day, and anything after the eighth
                        // character is ignored.
                        if (section.GetSetting("CSYNC:securedPilotModeLockValueEnc") != null)
                        {
                            // Substring throws ArgumentOutOfRangeException when the text is
                            // shorter than eight characters; the empty catch then leaves
                            // securedPilotModeLockDate unchanged.
                            string year1 = section.GetSetting("CSYNC:securedPilotModeLockValueEnc").Substring(0, 4);
                            string month1 = section.GetSetting("CSYNC:securedPilotModeLockValueEnc").Substring(4, 2);
                            string day1 = section.GetSetting("CSYNC:securedPilotModeLockValueEnc").Substring(6, 2);
                            // Non-digit parts throw FormatException, and impossible values such as
                            // month 13 or day 32 make the DateTime constructor throw; both are
                            // caught and the date keeps its previous value. The result has no time
                            // part.
                            securedPilotModeLockDate = new DateTime(Convert.ToInt32(year1), Convert.ToInt32(month1), Convert.ToInt32(day1));
                        }
                    }
                    catch
                    {

                    }
                    // securedPilotModeLockValueSignedEnc
                    try
                    {
                        // Parsed with the same eight-character layout and failure handling as the
                        // previous date, into securedPilotModeLockSignedDate.
                        if (section.GetSetting("CSYNC:securedPilotModeLockValueSignedEnc") != null)
                        {
                            string year2 = section.GetSetting("CSYNC:securedPilotModeLockValueSignedEnc").Substring(0, 4);
                            string month2 = section.GetSetting("CSYNC:securedPilotModeLockValueSignedEnc").Substring(4, 2);
                            string day2 = section.GetSetting("CSYNC:securedPilotModeLockValueSignedEnc").Substring(6, 2);
                            securedPilotModeLockSignedDate = new DateTime(Convert.ToInt32(year2), Convert.ToInt32(month2), Convert.ToInt32(day2));
                        }
                    }
                    catch
                    {

                    }




                    // PartitionID
                    section = context.GetConfiguration().GetSection("CSYNC_2");
                    // The section was switched back to CSYNC_2 just above, so PartitionID and
                    // every key after it come from that section. partitionId is assigned as
                    // returned and may be null.
                    partitionId = section.GetSetting("CSYNC:PartitionID");
                    #endregion
                    // OsTypeOverride
                    try
                    {
                        // Null or a failing lookup gives "_*" as the override value.
                        osTypeOverride = section.GetSetting("CSYNC:OsTypeOverride");
                        if (osTypeOverride == null) osTypeOverride = "_*";
                    }
                    catch
                    {
                        osTypeOverride = "_*";
                    }
                    // skipColumns
                    try
                    {
                        // Null becomes an empty string here; the same key is read again below into
                        // skipColumnsRaw, which keeps a null as null.
                        skipColumns = section.GetSetting("CSYNC:skipColumns");
                        if (skipColumns == null) skipColumns = "";
                    }
                    catch
                    {
                        skipColumns = "";
                    }
                    // skipTables2
                    this.skipTablesRaw = section.GetSetting("CSYNC:skipTables");
                    // skipColumns2
                    this.skipColumnsRaw = section.GetSetting("CSYNC:skipColumns");
                    // timeoutOperation
                    try
                    {
                        // ToString on a null lookup throws NullReferenceException, which the empty
                        // catch swallows, so timeoutOperation changes only when the key has
                        // non-empty text; an empty string also leaves it as it was.
                        if (section.GetSetting("CSYNC:timeoutOperation").ToString().Length > 0) timeoutOperation = section.GetSetting("CSYNC:timeoutOperation");
                    }
                    catch
                    {
                    }
                    // posAccountCode
                    posAccountCode = section.GetSetting("CSYNC:posAccountCode");
                    // posAccountCodeOverride
                    try
                    {
                        // posAccountCode must be read first: a null lookup throws in ToString and
                        // the catch copies posAccountCode, while an empty string matches neither
                        // path and leaves posAccountCodeOverride unchanged.
                        if (section.GetSetting("CSYNC:posAccountCodeOverride").ToString().Length > 0) posAccountCodeOverride = section.GetSetting("CSYNC:posAccountCodeOverride");
                    }
                    catch
                    {
                        posAccountCodeOverride = posAccountCode;
                    }
                    // posAccountCodeOverrideSorted
                    try
                    {
                        // Changes only for non-empty text; null throws in ToString and the empty
                        // catch keeps the prior value.
                        if (section.GetSetting("CSYNC:posAccountCodeOverrideSorted").ToString().Length > 0) posAccountCodeOverrideSorted = section.GetSetting("CSYNC:posAccountCodeOverrideSorted");
                    }
                    catch
                    {

                    }


                   
                    // Users
                    this.users = SyncCore.UserListParser.Parse(section.GetSetting("CSYNC:Users"));
                    // Group2Users
                    this.group2Users = SyncCore.UserListParser.Parse(section.GetSetting("CSYNC:Group2Users"));
            }

        }
        
    }
}
