using System;
using System.Collections.Generic;
using System.Data;
using CydaNia.Policy;
using System.Collections.Concurrent;

namespace CydaNia
{
  /// <summary>
  /// class to store communications so that the non-ma computer has a place to store its
  /// data while it is not communicating with the server.  The data in this may be arbitrary and
  /// easily modified out of order, therefore, hsa attributes for serialization and a sanity check scheme
  /// </summary>
  [Serializable()]
  public class ServerCommunicationsData
  {
    #region members
    /// <summary>
    /// keeps track of the current id for a device
    /// </summary>
    protected string _deviceID;

    /// <summary>
    /// keeps track of the name of the device we are comunicating with
    /// </summary>
    protected string _deviceName;

    /// <summary>
    /// Holds DateTime.MinValue until a sync date is assigned.
    /// </summary>
    protected DateTime _lastPolicySync;

    protected ApplicationIndex _applicationIndex;

    protected Dictionary<string, DataSet> _dataStore;

#pragma warning disable 414
    /// <summary>
    /// Notices are kept as plain text only. Their display time is implied by which array holds
    /// them.
    /// </summary>
    protected string[] StartupLegalNotices;
#pragma warning restore 414
#pragma warning disable 414
    protected string[] InstallLegalNotices;
#pragma warning restore 414
    public string Enterprise;
    #endregion

    #region properties
    /// <summary>
    /// A generic object that can be used to store values that we don't have a designated spot for (i.e. if you want to store something, but the serializer has
    /// already been serialized, and you don't want to break backwards compatibility, you can store the value here and it'll be serialized.
    /// </summary>
    public Dictionary<string, object> OtherItems { get; set; }

    /// <summary>
    /// Constructor
    /// </summary>
    public ServerCommunicationsData()
    {
      // All three collections start empty, not null, so callers can add to them straight away.
      _dataStore = new Dictionary<string, DataSet>();
      _policyCollection = new Dictionary<int, PolicyValue>();
      OtherItems = new Dictionary<string, object>();
    }

    public LegalNotice[] LegalNoticeStartup
    {
      get
      {
        // Both a null and an empty array come back as null, never as an empty array.
        if (StartupLegalNotices == null || StartupLegalNotices.Length == 0)
          return null;

        // New LegalNotice objects are built on each read, so editing them changes nothing stored
        // until they are assigned back.
        LegalNotice[] local = new LegalNotice[StartupLegalNotices.Length];
        for (int i = 0; i < local.Length; i++)
        {
          local[i] = new LegalNotice();
          local[i].DisplayTimes = LegalNotice.DisplayTime.Startup;
          local[i].DisplayNotice = StartupLegalNotices[i];
        }

        return local;
      }
      set
      {
        // An empty array is stored as null, so reading it back returns null.
        if (value == null || value.Length == 0)
        {
          StartupLegalNotices = null;
          return;
        }

        // Only DisplayNotice is kept. Incoming DisplayTimes are dropped and come back as Startup.
        int length = value.Length;
        string[] stuff = new string[length];
        for (int i = 0; i < length; i++)
          stuff[i] = value[i].DisplayNotice;

        StartupLegalNotices = stuff;
      }
    }

    public LegalNotice[] LegalNoticesInstall
    {
      get
      {
        // Same rules as LegalNoticeStartup: null or empty gives null, and fresh objects are built
        // on each read.
        if (InstallLegalNotices == null || InstallLegalNotices.Length == 0)
          return null;

        LegalNotice[] local = new LegalNotice[InstallLegalNotices.Length];
        for (int i = 0; i < local.Length; i++)
        {
          local[i] = new LegalNotice();
          local[i].DisplayTimes = LegalNotice.DisplayTime.Install;
          local[i].DisplayNotice = InstallLegalNotices[i];
        }

        return local;
      }
      set
      {
        if (value == null || value.Length == 0)
        {
          InstallLegalNotices = null;
          return;
        }

        // Only the text is kept. Notices read back from this array always get DisplayTime.Install.
        int length = value.Length;
        string[] stuff = new string[length];
        for (int i = 0; i < length; i++)
          stuff[i] = value[i].DisplayNotice;

        InstallLegalNotices = stuff;
      }
    }

    /// <summary>
    /// gets and sets the last policy syc date
    /// </summary>
    public DateTime PolicySyncDate
    {
      get { return _lastPolicySync; }
      set { _lastPolicySync = value; }
    }

    /// <summary>
    /// Independent of PolicySyncDate. Setting one never updates the other.
    /// </summary>
    public string PolicySyncDateString { get; set; }

    /// <summary>
    /// gets and sets the device name
    /// </summary>
    public string DeviceName
    {
      get { return _deviceName; }
      set { _deviceName = value; }
    }

    /// <summary>
    /// gets and sets the device id
    /// </summary>
    public String DeviceID
    {
      get { return _deviceID; }
      set { _deviceID = value; }
    }

    protected Dictionary<int, PolicyValue> _policyCollection;

    /// <summary>
    /// gets and sets the policy array.  This Policy can be an optimized version of the policy that just contains all of the policies for a device AND possibly a
    /// server could send its server-to-server clients policy that is not for a device
    /// </summary>
    public Dictionary<int, PolicyValue> PolicyCollection
    {
      get { return _policyCollection; }
      set { _policyCollection = value; }
    }

    /// <summary>
    /// gets and sets the application index object representing application expressions
    /// that can be created by the server policy and sent to the client
    /// </summary>
    public ApplicationIndex ApplicationIndex
    {
      get { return _applicationIndex; }
      set { _applicationIndex = value; }
    }

    /// <summary>
    /// gets how many datasets this object stores (this object is currently implemented as sort of a mini database, storing DataSet objects
    /// and their names keyed off that name)
    /// </summary>
    public List<string> DataSetNames
    {
      // Returns a copy of the keys, so the store can change while callers iterate the list.
      get { return new List<string>(_dataStore.Keys); }
    }
    #endregion

    #region functions
    /// <summary>
    /// returns dataset by name specified.  If there is no such dataset, returns null.  This function expects thedataset's name to be its Name member
    /// </summary>
    /// <param name="dataSetName">name of dataset to retrieve</param>
    /// <returns>dataset for the name given</returns>
    public DataSet Access(string dataSetName)
    {
      DataSet ds;
      // An unknown name returns null rather than throwing.
      if (_dataStore.ContainsKey(dataSetName))
      {
        lock ((ds = _dataStore[dataSetName]))
        {
          ds = _dataStore[dataSetName];
        }
      }
      else
      {
        return null;
      }
      return ds;
    }

    /// <summary>
    /// adds a dataset object to this .  This function expects the dataset object to have a name
    /// </summary>
    /// <param name="newData">the dataset object to add</param>
    public void Add(DataSet newData)
    {
      // A null DataSet is ignored, but a DataSet without a name throws.
      if (newData == null)
        return;
      string dataSetName = newData.DataSetName;
      if (string.IsNullOrEmpty(dataSetName))
        throw new ArgumentException("Dataset must have a name to be stored in this object");

      MATrace.WriteLine(MATrace.LogLevel.Engineering, "Adding another DataSet of " + dataSetName);
      // Adding under an existing name replaces the stored DataSet, so the last add wins.
      if (_dataStore.ContainsKey(dataSetName))
      {
        _dataStore[dataSetName] = newData;
      }
      else
      {
        _dataStore.Add(dataSetName, newData);
      }
    }

    public bool DeviceIsAtEnterpriseLevel { get; set; }

    /// <summary>
    /// Removes a dataset (by name)
    /// <param name="dataSetName">Name of dataset to remove</param>
    /// <returns>successful</returns>
    /// </summary>    
    public bool Remove(String dataSetName)
    {
      // A null or empty name returns false and leaves the store unchanged.
      if (string.IsNullOrEmpty(dataSetName))
        return false;

      if (_dataStore.ContainsKey(dataSetName))
      {
        _dataStore.Remove(dataSetName);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Removes a dataset (by dataset itself)
    /// <param name="dataSet">dataset to remove</param>
    /// <returns>successful</returns>
    /// </summary>
    public bool Remove(DataSet dataSet)
    {
      if (string.IsNullOrEmpty(dataSet.DataSetName))
        return false;

      // Acts only when the stored entry is this same DataSet object; another DataSet with the same
      // name returns false. The key stays in the store and only the first table's rows are
      // cleared; any other tables keep theirs.
      if (_dataStore.ContainsKey(dataSet.DataSetName) && _dataStore[dataSet.DataSetName] == dataSet)
      {
        // don't want to allow this dataset to be deleted, merely emptied
        _dataStore[dataSet.DataSetName].Tables[0].Clear();
        return true;
      }

      return false;
    }
    #endregion
  }
}
