namespace PreInstallCheck.Checks
{
  using System;
  using System.Management;
  using System.ServiceProcess;
  using System.ComponentModel;
  using System.Runtime.InteropServices;
  using CydaNia;

	public class IntelRST : Check
	{
    private readonly string iRSTservicesName = "IAStorDataMgrSvc";
    private readonly string _name = Properties.Resource.IntelRST_name_;
    private readonly string _description = Properties.Resource.IntelRST_description_;

    /// <summary>
    /// Gets the number of array disks.
    /// </summary>
    [DllImport("drsp.dll")]    
    public static extern uint GetIntelRSTCount();

    private CheckResult _result;

    public override string TestName
    {
      get
      {
        return _name;
      }
    }

    public override CheckResult Result
    {
      get
      {
        return _result;
      }
    }
    public override string Description
    {
      get
      {
        return _description;
      }
    }

    /// <summary>
    /// Skip if SED passes or the native count call throws. Fail if the RST service exists and more
    /// than one disk is joined. Any other path ends in Pass. Exceptions other than
    /// InvalidOperationException in the first block reach the caller.
    /// </summary>
    public override CheckResult RunTest()
    {
      bool runiRSTService = false;
      try
      {
        MATrace.WriteLine(MATrace.LogLevel.Engineering, "Intel RST ");

        SED sed =new SED();
        CheckResult  res =sed.RunTest();
        if (res == CheckResult.Pass)
        {
          _result = CheckResult.Skip;
          return _result;
        }
        // To check if the Intel RST services exists
        // If the service is not found an InvalidOperationException is thrown
        ServiceController srvcController = new ServiceController(iRSTservicesName);
        // Reading Status is what throws InvalidOperationException for a service that does not
        // exist. Constructing the controller does not.
        ServiceControllerStatus srvcStatus = srvcController.Status;
        runiRSTService = true;
      }
      catch (InvalidOperationException)
      {
        _result = CheckResult.Skip;
      }
      try
      {
        // runiRSTService is true if the Intel RST services exists.
        // The GetIntelRSTCount() is a native function to get the no of joined disks
        if (runiRSTService)
        {
          // A count of 0 or 1 passes. If drsp.dll cannot be loaded, the call throws and the result
          // is Skip.
          uint DiskCount = GetIntelRSTCount();

          if (DiskCount > 1)
          {
            MATrace.WriteLine(MATrace.LogLevel.Engineering, "Intel RST disk count " + DiskCount);
            _result = CheckResult.Fail;
            return _result;
          }
        }
        _result = CheckResult.Pass;
        return _result;

      }
      catch (Exception e)
      {
        MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
        _result = CheckResult.Skip;
      }
      return _result;
    }
	}
}
