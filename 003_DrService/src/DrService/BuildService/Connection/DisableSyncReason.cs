namespace ZenroDex
{
    /// <summary>
    /// Why syncing with the server is disabled. The service keeps the value (as int) in the registry
    /// value AllowToSyncWithServer; None means syncing is allowed.
    /// </summary>
    public enum DisableSyncReason
    {
        None = 0,
        Connecting_to_the_server_Please_wait__,
        Provisioning_disks_Please_wait__,
        No_Connection_Avaliable,
        Unable_to_connect_to_the_server,
        Allow_to_enable_data_disk,
        My_Ubuntu_VM_not_protected
    }
}
