namespace CydaNia.LanraLio
{
    /// <summary>
    /// What the device reports to the policy server about one disk (the "DiskAttribute;DiskID=...;..." device attributes).
    /// </summary>
    public class DiskAttribute
    {
        public string name;
        public string model;
        public string partitions;
        public string size;
        public string scheme;
        public string encStat;
        public string encType;
        public string serialnumber;
    }
}
