namespace PreInstallCheck.Checks
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Management;
  using CydaNia;

  /// <summary>
  /// Checks that an Ethernet adapter is connected, for the preboot network sign-in.
  /// </summary>
  public class NetworkAdapter : Check
  {
    private readonly string _name = Properties.Resource.NetworkAdapter_name;
    private readonly string _description = Properties.Resource.NetworkAdapter_description;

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

    public override CheckResult RunTest()
    {
      try
      {
        foreach (System.Net.NetworkInformation.NetworkInterface adapter in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
        {
          if (adapter.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet
              && adapter.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
          {
            _result = CheckResult.Pass;
            return _result;
          }
        }
      }
      catch (Exception e)
      {
        MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
      }
      _result = CheckResult.Warn;
      return _result;
    }
  }
}
