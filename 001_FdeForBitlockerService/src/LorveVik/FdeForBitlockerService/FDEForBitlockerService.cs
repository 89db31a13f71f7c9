/*
 * Runs a Windows service that encrypts or decrypts the BitLocker volumes on drive 0 according to a
 * server policy, publishes status over an IPC remoting channel, and reports attributes and audits
 * to the server. OnStart hands setup to a foreground thread, which opens the channel, restores
 * saved server state from a scratch file, subscribes to the server-communication events, seeds the
 * ServerData disk status and then starts a background polling loop. Every two seconds the loop
 * refreshes status and acts on flags set by clients or by server events, and every thirtieth pass
 * it uploads attributes. A completed sync enacts policies and saves state back to the scratch
 * file, which OnStop also writes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using FDEForBitlocker.Properties;
using Microsoft.VisualBasic.Devices;
using Microsoft.Win32;
using CydaNia;
using CydaNia.Attributes;
using CydaNia.Audit;
using CydaNia.Policy;
using ZenroDex;
using System.Security.Principal;
using Attribute = CydaNia.Attributes.Attribute;

namespace FDEForBitlocker
{
    public class FdeForBitlockerService : ServiceBase
    {
        #region Keeping Client/Server updated
        /// <summary>
        /// This is a relative path, so it resolves against the process's current directory.
        /// GetScratchSpace reads it at start and WriteScratchSpace writes it.
        /// </summary>
        private const string ScratchspaceFile = "scratchspace.bin";
        private const int _sleeptime = 2000;
        private const int _updateAttributesTimer = 60000;
        /// <summary>
        /// This is the number of polling passes between attribute uploads: 60000 / 2000 = 30.
        /// </summary>
        private static readonly int _updateAttributesTimes = _updateAttributesTimer / _sleeptime;
        /// <summary>
        /// The counter starts one below the limit, so the first UpdateAttributes call increments it
        /// to 30 and uploads immediately instead of waiting a full minute.
        /// </summary>
        private static int _updateAttributesCounter = _updateAttributesTimes - 1;
        #endregion
        /// <summary>
        /// If this file exists when the service is constructed, skipEnc is set and EncDecDevice
        /// makes no encryption or decryption changes.
        /// </summary>
        private const string precheckOrNot = @"C:\nocheck.txt";
        /// <summary>
        /// This is a named system mutex created unowned. EncDecDevice waits up to three seconds for
        /// it and skips its whole pass if it cannot get it.
        /// </summary>
        private static Mutex mutex = new Mutex(false, "EVDABEX_MB.Mutex");
        private const string mutexName = "EVDABEX_MB.Mutex";
        [DllImport("user32.dll")]
        public static extern int ExitWindowsEx(int operationFlag, int operationReason);
        [DllImport("killdevice.dll", CharSet = CharSet.Auto)]
        public static extern int KillDevice([MarshalAs(UnmanagedType.LPStr)]string guid, int disk);
        private ServerCommunications _serverComm;
        IpcServerChannel _channel;
        private Thread _startThread;
        private Bitlocker _bitlocker;
        private Thread _updateThread;
        private bool skipEnc;
        /// <summary>
        /// This holds the last applied encryption policy. It is null until EncDecDevice first reads
        /// the policy, and while it is null ReportEncDecStatus writes no completion audit.
        /// </summary>
        private bool? bPolicyEnc;
        /// <summary>
        /// These two flags make each completion audit fire once per direction. Setting one clears
        /// the other, so a later policy flip can be audited again.
        /// </summary>
        private bool bAuditFullyEnc;
        private bool bAuditFullyDec;
        private IContainer components;
        public FdeForBitlockerService()
        {
            InitializeComponent();
            // The file is checked only once, here. Creating or removing it later has no effect
            // until the service object is built again.
            if (File.Exists(FdeForBitlockerService.precheckOrNot))
            {
                skipEnc = true;
            }
        }

        protected override void OnStart(string[] args)
        {
            // Doing the work on a separate foreground thread lets OnStart return promptly to the
            // service control manager, while the thread keeps the process alive until setup
            // finishes.
            _startThread = new Thread(DelayedStart)
            {
                IsBackground = false
            };
            _startThread.Start();
        }

        private void DelayedStart()
        {
            try
            {
                // The IPC channel is opened first. Its failures are only logged, so startup
                // continues without it.
                InitIpcInterface();

                // This throws if the scratch file is missing or cannot be deserialized, and the
                // exception propagates out of the start thread.
                var serverData = GetScratchSpace();
                _serverComm = new ServerCommunications(ApplicationIndex.FDEForBitlocker, serverData);
                // The progress handlers only record each event as a ServerData.SyncProgress value
                // and a SyncFailed flag. Completion and kill requests get the more involved
                // handlers.
                _serverComm.ServerSyncComplete += SyncCompleted;
                _serverComm.ServerSyncProgressConnected += ServerSyncProgressConnected;
                _serverComm.ServerSyncProgressPAF += ServerSyncProgressPAF;
                _serverComm.ServerSyncProgressPolices += ServerSyncProgressPolices;
                _serverComm.ServerSyncProgressFailed += ServerSyncProgressFail;
                _serverComm.DeviceKillRequest += DeviceKillRequest;

                // The first row of the first table must hold LastSync as a string that
                // DateTime.Parse accepts in the current culture; a missing row or column throws
                // here.
                ServerData.LastSyncTime = DateTime.Parse((string)_serverComm.SystemInfoDS.Tables[0].Rows[0]["LastSync"]);
                ServerData.DeviceID = _serverComm.DeviceID;
                ServerData.SyncPolicies = false;

                _bitlocker = new Bitlocker();
                // The array is sized only when it is absent. An existing array shorter than the
                // drive-0 volume count makes the indexing below throw.
                if (ServerData.DiskStatus == null)
                {
                    ServerData.DiskStatus = new EncryptionStatus[_bitlocker.BitlockerVolumesDrive0.Count];
                }
                for(int i = 0;i< _bitlocker.BitlockerVolumesDrive0.Count;i++)
                {
                    var vol = _bitlocker.BitlockerVolumesDrive0[i];
                    ServerData.DiskStatus[i] = vol.EncryptionStatus;
                    ServerData.DiskStatus[i].DriveLetter = vol.DriveLetter;
                }


                // The polling loop starts only after _bitlocker and ServerData are ready, because
                // its first pass uses both. As a background thread it does not keep the process
                // alive.
                _updateThread = new Thread(PopulateIPC)
                {
                    IsBackground = true
                };
                _updateThread.Start();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Order matters here: policies are enacted first, so EncDecDevice sees the freshly synced
        /// policy; then state is saved, and only then is the progress reset to NotSyncing.
        /// </summary>
        private void SyncCompleted()
        {
            MATrace.WriteLine(MATrace.LogLevel.Log, string.Format("{0} in", System.Reflection.MethodBase.GetCurrentMethod().Name));
            EnactPolices();
            WriteScratchSpace(_serverComm.GetServerData);
            ServerData.SyncProgress = SyncProgress.NotSyncing;
            ServerData.SyncFailed = false;
        }

        /// <summary>
        /// This only sets a flag. The kill itself runs later on the polling thread in WatchForUI,
        /// so the event handler returns at once.
        /// </summary>
        private void DeviceKillRequest()
        {
            try
            {
                MATrace.WriteLine(MATrace.LogLevel.Log, string.Format("{0} in", System.Reflection.MethodBase.GetCurrentMethod().Name));
                BMarkedKillingDevice = true;
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Log, ex.ToString());
            }
        }

        /// <summary>
        /// Only DeviceKillRequest writes this property, and WatchForUI tests it on each polling
        /// pass.
        /// </summary>
        protected bool BMarkedKillingDevice { get; set; }

        /// <summary>
        /// This marks the sync as finished and failed. SyncCompleted clears SyncFailed on the next
        /// successful sync, and WatchForUI clears it when a forced sync begins.
        /// </summary>
        private void ServerSyncProgressFail()
        {
            try
            {
                MATrace.WriteLine(MATrace.LogLevel.Log, string.Format("{0}", System.Reflection.MethodBase.GetCurrentMethod().Name));
                ServerData.SyncProgress = SyncProgress.NotSyncing;
                ServerData.SyncFailed = true;
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Log, ex.ToString());
            }
        }

        private void ServerSyncProgressConnected()
        {
            try
            {
                MATrace.WriteLine(MATrace.LogLevel.Log, string.Format("{0}", System.Reflection.MethodBase.GetCurrentMethod().Name));
                ServerData.SyncProgress = SyncProgress.Connected;
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Log, ex.ToString());
            }
        }

        private void ServerSyncProgressPAF()
        {
            try
            {
                MATrace.WriteLine(MATrace.LogLevel.Log, string.Format("{0}", System.Reflection.MethodBase.GetCurrentMethod().Name));
                ServerData.SyncProgress = SyncProgress.NotifyPAF;
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Log, ex.ToString());
            }
        }

        private void ServerSyncProgressPolices()
        {
            try
            {
                MATrace.WriteLine(MATrace.LogLevel.Log, string.Format("{0}", System.Reflection.MethodBase.GetCurrentMethod().Name));
                ServerData.SyncProgress = SyncProgress.ReceivingPolicies;
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Log, ex.ToString());
            }
        }

        /// <summary>
        /// This runs on every polling pass. A set SyncPolicies flag triggers one forced sync,
        /// queued extra logs are merged into the audit log, and a marked kill request runs the kill
        /// routine.
        /// </summary>
        private void WatchForUI()
        {
            if (ServerData.SyncPolicies)
            {
                // The flag is cleared before ForcePolicySync, so a request made while that call
                // runs is picked up on a later pass rather than lost.
                ServerData.SyncPolicies = false;
                ServerData.SyncProgress = SyncProgress.BeginingSync;
                ServerData.SyncFailed = false;
                MATrace.WriteLine(MATrace.LogLevel.Log, "Force Policy Sync");
                _serverComm.ForcePolicySync();
            }

            if (ServerData.AdditonalLogs != null)
            {
                try
                {
                    _serverComm.AuditLog.MergeAuditLogs(ServerData.AdditonalLogs);
                }
                catch (Exception ex)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Log, ex.ToString());
                }
                finally
                {
                    // This is in a finally block, so logs that fail to merge are discarded rather
                    // than retried every two seconds.
                    ServerData.AdditonalLogs = null;
                }
            }

            if (BMarkedKillingDevice)
            {
                DoDeviceKillRequestIfMarked();

                if (!ServerData.SyncPolicies)
                {
                    ServerData.SyncPolicies = true;
                }
                else
                {
                    DoDeviceKillRequestIfMarked();
                }
            }

        }

        /// <summary>
        /// This calls the native KillDevice for the primary disk, records a critical audit, then
        /// starts shutdown.exe with -f (force), -r (restart) and -t 5 (five-second delay) and waits
        /// for it to exit. Any failure is logged and swallowed, and the steps after the failing one
        /// are skipped.
        /// </summary>
        private void DoDeviceKillRequestIfMarked()
        {
            try
            {
                MATrace.WriteLine(MATrace.LogLevel.Log, "Killing Device");
                KillDevice("{E958E5A1-4FB9-491c-9214-B1C5090C7E75}", _bitlocker.PrimaryDisk);
                _serverComm.AuditLog.AddAudit(AuditMessage.Device_Kill_Confirmed, AuditSeverity.Critical, AuditCategory.SystemLifecycle, _serverComm.LastLoggedinUser(), _serverComm.DeviceID, Resources.FDE_for_Bitlocker, "Kill Device Confirmed");
                var process = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        CreateNoWindow = true, FileName = "shutdown.exe", Arguments = "-f -r -t 5"
                    }
                };
                process.Start();
                process.WaitForExit();
                MATrace.WriteLine(MATrace.LogLevel.Log, string.Format("Shutdown ing.... "));

            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Log, ex.ToString());
            }
        }

        /// <summary>
        /// This is an endless loop on the background thread. An exception ends only the current
        /// pass, not the loop. UpdateServerData runs first so that WatchForUI and UpdateAttributes
        /// see current volume status.
        /// </summary>
        private void PopulateIPC(object state)
        {
            while (true)
            {
                try
                {
                    UpdateServerData();
                    WatchForUI();
                    UpdateAttributes();
                }
                catch (Exception ex)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Log, ex.ToString());
                }

                Thread.Sleep(_sleeptime);
            }
        }

        private void UpdateAttributes()
        {
            // This is a pre-increment. With the counter at 29 after startup, the first call
            // reaches 30, resets it to 0 and uploads; later calls upload once every 30 passes,
            // about every 60 seconds plus work time.
            if (++_updateAttributesCounter != _updateAttributesTimes)
            {
                return;
            }
            _updateAttributesCounter = 0;
            MATrace.WriteLine(MATrace.LogLevel.Log, string.Format("{0} start", System.Reflection.MethodBase.GetCurrentMethod().Name));

            try
            {
                var asm = Assembly.GetExecutingAssembly();
                var assemblyName = asm.GetName();
                var attribs = new ArrayList
                {
                    new Attribute
                    {
                        Name = "Encryption Management for Microsoft BitLocker Version", 
                        Value = assemblyName.Version.ToString()
                    }
                };

                var vols = _bitlocker.BitlockerVolumesDrive0;
                // This is a size-weighted sum. For volumes of size 100 and 300 at 50 and 10
                // percent, it gives 50*100 + 10*300 = 8000; if _bitlocker.VolumeSize is 400, the
                // value is 8000 / 400 = 20.00%.
                var encPercent = vols.Aggregate(0.0, (current, bitLockerVolume) => current + bitLockerVolume.EncryptionStatus.EncryptionPercentage * bitLockerVolume.VolumeSize);
                // This is a double division, so a VolumeSize of 0 yields Infinity or NaN rather
                // than an exception.
                var totalPercent = encPercent*1.0/_bitlocker.VolumeSize;
                attribs.Add(new Attribute { Name = "Drive Percent Encrypted", Value = string.Format("{0:0.00}%", totalPercent) });
                if(null != _serverComm)
                {
                    attribs.Add(new Attribute
                    {
                        Name = "Encryption Management for Microsoft BitLocker user",
                        Value = _serverComm.LastLoggedinUser()
                    });
                    attribs.Add(new Attribute
                    {
                        Name = "PolicyServer Address",
                        Value = _serverComm.ServerAddress
                    });
                }
                attribs.Add(new Attribute
                {
                    Name = "Last Updated (UTC)",
                    Value = DateTime.UtcNow.ToString("u")
                });

                // This copies the untyped ArrayList into the typed array that the Attributes
                // property takes. Every element added above is an Attribute, so the casts hold.
                var theattribs = new Attribute[attribs.Count];
                for (var i = 0; i < attribs.Count; i++)
                {
                    theattribs[i] = (Attribute) attribs[i];
                }
                if(null != _serverComm)
                {
                     // The user name is refreshed only on attribute passes, so ServerData.UserName
                     // can lag by up to a minute.
                     ServerData.UserName = _serverComm.LastLoggedinUser();
                    _serverComm.Attributes = theattribs;
                    _serverComm.UpdateDeviceAttributes();
                }
            }
            catch (Exception ex)
            {
                // An exception here is logged and ends only this upload. The counter was already
                // reset, so the next attempt comes 30 passes later.
                MATrace.WriteLine(MATrace.LogLevel.Log, "UpdateAttributes thread exiting. " + ex);
            }
        }

        /// <summary>
        /// This applies the TM_FDE_ENCRYPTDEVICE policy to every drive-0 volume while holding the
        /// named mutex. It acts only when the rescan reports a change or the policy differs from
        /// the last applied value. Each volume not already headed in the policy's direction is then
        /// enabled or disabled, and only the first such volume triggers the start audit.
        /// </summary>
        private void EncDecDevice()
        {
            // If the mutex is not acquired within three seconds, the whole pass is skipped until
            // the next sync. The try block starts after the wait, so ReleaseMutex runs only when
            // the mutex is held.
            if(!mutex.WaitOne(TimeSpan.FromSeconds(3), false))
            {
                return;
            }
            try
            {
            if (!skipEnc)
            {
                // The rescan result, together with the remembered policy, decides whether anything
                // needs doing.
                var bvoldisk0changed = _bitlocker.Rescan();
                // This is a direct cast: a policy object of another type throws
                // InvalidCastException, while null passes through to the check below.
                var policy = (PolicyValueBool)_serverComm.GetPolicy(PolicyIndex.TM_FDE_ENCRYPTDEVICE);
                if (policy == null)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Log, "Can't Get EncryptDevice");
                }
                else
                {
                    // This is the skip case. For example, with no volume change, bPolicyEnc true
                    // and a policy value of true, nothing happens; the very first call, while
                    // bPolicyEnc is null, always proceeds.
                    if (!bvoldisk0changed && bPolicyEnc != null && bPolicyEnc == policy.Value)
                    {
                        MATrace.WriteLine(MATrace.LogLevel.Log, "TM_FDE_ENCRYPTDEVICE policy not change");
                    }
                    else
                    {
                        // The policy is remembered before the loop runs. A volume that fails below
                        // is therefore not retried until a rescan reports a change or the policy
                        // flips.
                        bPolicyEnc = policy.Value;
                        var bAuditAdded = false;
                        foreach (var vol in _bitlocker.BitlockerVolumesDrive0)
                        {
                            MATrace.WriteLine(MATrace.LogLevel.Log, string.Format("{0}:{1}/{2}", vol.DriveLetter, bAuditAdded, vol.EncryptionStatus.Status));
                            // Volumes that are fully encrypted, encrypting or paused
                            // mid-encryption are left alone, so a rerun does not restart their
                            // conversion.
                            if (bPolicyEnc.Value &&
                                vol.EncryptionStatus.Status != ConversionStatus.FullyEncrypted &&
                                vol.EncryptionStatus.Status != ConversionStatus.EncryptionInProgress &&
                                vol.EncryptionStatus.Status != ConversionStatus.EncryptionPaused
                                )
                            {
                                if (!bAuditAdded)
                                {
                                    bAuditAdded = true;
                                    _serverComm.AuditLog.AddAudit(AuditMessage.Device_Encryption_Started, AuditSeverity.Major, AuditCategory.SystemLifecycle, _serverComm.LastLoggedinUser(), _serverComm.DeviceID, Resources.FDE_for_Bitlocker, "Encryption start " + vol.DriveLetter);
                                    // The key is opened for writing. A missing key returns null,
                                    // and then the flag is simply not written.
                                    var app = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\AlmeZo\VELNENOR", true);
                                    try
                                    {
                                        if (app != null)
                                        {
                                            app.SetValue("MBActioned", 1);
                                        }
                                    }
                                    finally
                                    {
                                        if (app != null) app.Dispose();
                                    }

                                }
                                try
                                {
                                    // The recovery key is read from the OtherItems dictionary. A
                                    // missing entry or a wrong type throws an exception other than
                                    // InvalidOperationException, which leaves the loop and this
                                    // method after the mutex is released.
                                    vol.EnableBitlocker((string)((Dictionary<string, object>)_serverComm.GetServerData.OtherItems)["RecoveryKey"]);
                                }
                                catch (InvalidOperationException)
                                {
                                    MATrace.WriteLine(MATrace.LogLevel.Log, "Encryption not started " + vol.DriveLetter);
                                }
                            }
                            else if (!bPolicyEnc.Value &&
                                vol.EncryptionStatus.Status != ConversionStatus.FullyDecrypted &&
                                vol.EncryptionStatus.Status != ConversionStatus.DecryptionInProgress &&
                                vol.EncryptionStatus.Status != ConversionStatus.DecryptionPaused
                                )
                            {
                                if (!bAuditAdded)
                                {
                                    bAuditAdded = true;
                                     _serverComm.AuditLog.AddAudit(AuditMessage.Device_Decryption_Started, AuditSeverity.Major, AuditCategory.SystemLifecycle, _serverComm.LastLoggedinUser(), _serverComm.DeviceID, Resources.FDE_for_Bitlocker, "Decryption start " + vol.DriveLetter);
                                }
                                vol.DisableBitlocker();
                            }
                        }
                    }
                }
            }
            }
            finally
            {
                mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// This runs after every completed sync. It refreshes LastSyncTime, applies the encryption
        /// policy, then writes or clears the Windows logon legal notice depending on whether the
        /// server sent startup notices.
        /// </summary>
        private void EnactPolices()
        {
            MATrace.WriteLine(MATrace.LogLevel.Log, string.Format("{0} in", System.Reflection.MethodBase.GetCurrentMethod().Name));
            ServerData.LastSyncTime = DateTime.Parse((string)_serverComm.SystemInfoDS.Tables[0].Rows[0]["LastSync"]);
            EncDecDevice();
            MATrace.WriteLine(MATrace.LogLevel.Log, string.Format("InstallLegalNotice: {0}", _serverComm.InstallLegalNotices != null));
            MATrace.WriteLine(MATrace.LogLevel.Log, string.Format("StartupLegalNotice: {0}", _serverComm.StartupLegalNotices != null));
            if (_serverComm.StartupLegalNotices != null)
            {
                // Index 2 selects the first startup notice and -1 clears. Index 1, for install
                // notices, is never passed from this method.
                RegLegalNotices(2);
            }
            else
            {
                RegLegalNotices(-1);
            }
        }

        /// <summary>
        /// An index above 0 writes the notice (1 for install, anything else for startup) and sets a
        /// marker value named by Resources.FDE_for_Bitlocker_short. -1 clears the caption and text
        /// only when that marker is 1, so an unmarked notice is left untouched. 0 and other
        /// negative values do nothing.
        /// </summary>
        private void RegLegalNotices(int index)
        {
            // The key is opened for writing under HKLM, which needs administrative rights. A
            // missing key is logged and the method returns.
            using (var legal = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\system", true))
            {
                if (legal == null)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Log, @"[Legal Notice] Can't Find Key in HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\system");
                    return;
                }
                if (index > 0)
                {
                    var n = index == 1 ? _serverComm.InstallLegalNotices[0].DisplayNotice : _serverComm.StartupLegalNotices[0].DisplayNotice;
                    legal.SetValue("legalnoticecaption", Resources.LegalNoticeTitle);
                    // DisplayNotice is decoded from Base64 into bytes, which are read as UTF-16LE
                    // text. Invalid Base64 throws FormatException.
                    legal.SetValue("legalnoticetext", Encoding.Unicode.GetString(Convert.FromBase64String(n)));
                    legal.SetValue(Resources.FDE_for_Bitlocker_short, 1);
                }
                else if (index == -1)
                {
                    // When the value is absent the default is not 1, so only an explicit 1
                    // triggers clearing. The cast throws if the stored value is not an integer.
                    var regValue = (int)legal.GetValue(Resources.FDE_for_Bitlocker_short, 15);
                    if (regValue == 1)
                    {
                        legal.SetValue("legalnoticecaption", "");
                        legal.SetValue("legalnoticetext", "");
                        legal.SetValue(Resources.FDE_for_Bitlocker_short, 0);
                    }
                }
            }
        }

        #region Keeping Client/Server updated
        private ServerCommunicationsData GetScratchSpace()
        {
            // A missing file throws FileNotFoundException, which propagates to DelayedStart.
            var fileData = File.ReadAllBytes(ScratchspaceFile);
            return DeSerlizeServerData(fileData);
        }

        /// <summary>
        /// This saves the latest server state so that the next start can restore it in
        /// DelayedStart.
        /// </summary>
        protected override void OnStop()
        {
            WriteScratchSpace(_serverComm.GetServerData);
        }

        /// <summary>
        /// This overwrites the whole file each time. Serialization errors surface as the
        /// ApplicationException thrown by SerlizeServerData.
        /// </summary>
        public static void WriteScratchSpace(ServerCommunicationsData serverData)
        {
            File.WriteAllBytes(ScratchspaceFile, SerlizeServerData(serverData));
        }

        private ServerCommunicationsData DeSerlizeServerData(byte[] data)
        {
            using (var memStream = new MemoryStream(data))
            {
                // The Simple assembly format matches the writer in SerlizeServerData, so type
                // names resolve without strict version matching and files written by another
                // assembly version can still load.
                var binForm = new BinaryFormatter
                {
                    AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple
                };
                return (ServerCommunicationsData)binForm.Deserialize(memStream);
            }
        }

        static private byte[] SerlizeServerData(ServerCommunicationsData serverData)
        {
            using (var memoryStream = new MemoryStream())
            {
                var binForm = new BinaryFormatter();
                try
                {
                    binForm.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
                    binForm.Serialize(memoryStream, serverData);
                    var buffer = memoryStream.ToArray();
                    return buffer;
                }
                catch (Exception ex)
                {
                    // This wraps any serializer error in an ApplicationException with a fixed
                    // message; the original error stays available as InnerException.
                    throw new ApplicationException("ServerCommunicationsData failed to serialize.", ex);
                }
            }
        }
        /// <summary>
        /// This translates the well-known SID of the built-in Users group to its localized account
        /// name and strips the domain prefix, so BUILTIN\Users becomes Users. If there is no
        /// backslash, IndexOf returns -1 and the whole name is kept.
        /// </summary>
        private string GetLocalizedBuiltinUsersGroupName()
        {
            var sid2 = new SecurityIdentifier("S-1-5-32-545");
            var localizedname = sid2.Translate(typeof(NTAccount)).Value;
            var realpos = localizedname.IndexOf("\\", StringComparison.Ordinal);
            return localizedname.Substring(realpos + 1);
        }
        /// <summary>
        /// This registers a secure IPC server channel open to the local Users group, with
        /// impersonation-level tokens, and publishes ServerMethods as a singleton under
        /// EvtaTixMethods, so all client calls share one object. Errors are logged and swallowed.
        /// </summary>
        public void InitIpcInterface()
        {
            try
            {
                MATrace.WriteLine(MATrace.LogLevel.Log, string.Format("{0} in", System.Reflection.MethodBase.GetCurrentMethod().Name));
                IDictionary props = new Hashtable();
                props["name"] = "EvtaTixChannel";
                props["tokenImpersonationLevel"] = TokenImpersonationLevel.Impersonation;
                props["includeVersions"] = false;
                props["portName"] = "EvtaTixChannel";
                props["strictBinding"] = false;
                props["secure"] = true;
                props["authorizedGroup"] = GetLocalizedBuiltinUsersGroupName();
                props["exclusiveAddressUse"] = "false";
                _channel = new IpcServerChannel(props, null);
                // Security is enforced on .NET Framework and turned off when running on Mono,
                // which is detected by the presence of the Mono.Runtime type.
                ChannelServices.RegisterChannel(_channel, Type.GetType("Mono.Runtime") == null);
                RemotingConfiguration.RegisterWellKnownServiceType(typeof(ServerMethods), "EvtaTixMethods", WellKnownObjectMode.Singleton);
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Log, ex.ToString());
            }
        }

        /// <summary>
        /// This copies each drive-0 volume's status, size and letter into ServerData.DiskStatus by
        /// position and checks whether every volume has reached the policy's end state. For
        /// example, with the policy true and volumes FullyEncrypted and EncryptionInProgress, the
        /// result is false, so no audit fires until both are fully encrypted.
        /// </summary>
        private void ReportEncDecStatus()
        {
            bool bAllComplete = true;
            int i = 0;
            foreach(var vol in _bitlocker.BitlockerVolumesDrive0)
            {
                // With no policy yet, bAllComplete stays true, but the check below also requires
                // bPolicyEnc, so no audit fires.
                if (bPolicyEnc != null)
                    bAllComplete &= bPolicyEnc.Value ? vol.EncryptionStatus.Status == ConversionStatus.FullyEncrypted : vol.EncryptionStatus.Status == ConversionStatus.FullyDecrypted;
                // Positional indexing relies on UpdateServerData having sized DiskStatus to the
                // volume count first.
                ServerData.DiskStatus[i] = vol.EncryptionStatus;
                ServerData.DiskStatus[i].VolumeSize = vol.VolumeSize;
                ServerData.DiskStatus[i].DriveLetter = vol.DriveLetter;
                i++;
            }
            if(bAllComplete && bPolicyEnc != null)
            {
                if(bPolicyEnc.Value && !bAuditFullyEnc)
                {
                    bAuditFullyEnc = true; bAuditFullyDec = false;
                    _serverComm.AuditLog.AddAudit(AuditMessage.Device_Encryption_Complete, AuditSeverity.Information, AuditCategory.SystemLifecycle, _serverComm.LastLoggedinUser(), _serverComm.DeviceID, Resources.FDE_for_Bitlocker, "Encrypt Drive Complete");
                }
                else if(!bPolicyEnc.Value && !bAuditFullyDec)
                {
                    bAuditFullyDec = true; bAuditFullyEnc = false;
                    _serverComm.AuditLog.AddAudit(AuditMessage.Device_Decryption_Completed, AuditSeverity.Information, AuditCategory.SystemLifecycle, _serverComm.LastLoggedinUser(), _serverComm.DeviceID, Resources.FDE_for_Bitlocker, "Decrypt Drive Complete");
                }
            }
            // This uses the same _bitlocker.VolumeSize that UpdateAttributes divides by for its
            // percentage.
            ServerData.TotalPhysicalDriveSize = _bitlocker.VolumeSize;
        }

        /// <summary>
        /// This runs on every polling pass. It rewrites the machine name and OS, reallocates
        /// DiskStatus whenever the volume count changes, then fills it through ReportEncDecStatus.
        /// </summary>
        private void UpdateServerData()
        {
            var ci = new ComputerInfo();
            ServerData.ComputerName = Environment.MachineName;
            ServerData.OS = ci.OSFullName;
            if(ServerData.DiskStatus == null || ServerData.DiskStatus.Length != _bitlocker.BitlockerVolumesDrive0.Count)
            {
                ServerData.DiskStatus = new EncryptionStatus[_bitlocker.BitlockerVolumesDrive0.Count];
            }
            ReportEncDecStatus();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This sets the name the service control manager uses for the service and creates the
        /// container that Dispose releases.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ServiceName = "FDEForBitlockerService";
        }
    }
}
