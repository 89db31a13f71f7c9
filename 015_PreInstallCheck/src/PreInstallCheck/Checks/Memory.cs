namespace PreInstallCheck.Checks
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Management;
  using CydaNia;

  /// <summary>
  /// Checks that there is enough RAM to run FDE.
  /// </summary>
  public class Memory : Check
  {
    private readonly string _name = Properties.Resource.Memory__name_Memory;
    private readonly string _description = Properties.Resource.Memory__description_Checks_that_there_is_enough_RAM_to_run_FDE_;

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

    private const ulong RequiredMemory = 512UL * 1024 * 1024;

    public override CheckResult RunTest()
    {
      try
      {
        ArrayList props = GetWmiInfo("Win32_ComputerSystem");
        foreach (PropertyData prop in props)
        {
          if (prop.Name == "TotalPhysicalMemory" && prop.Value != null)
          {
            _result = Convert.ToUInt64(prop.Value) >= RequiredMemory ? CheckResult.Pass : CheckResult.Fail;
            return _result;
          }
        }
      }
      catch (Exception e)
      {
        MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
      }
      _result = CheckResult.Fail;
      return _result;
    }
  }
}
