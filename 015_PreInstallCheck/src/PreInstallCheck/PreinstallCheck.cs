/*
 * Runs the full set of pre-install checks and writes their results as a text report. setAppIndex
 * must be called before RunAllTests, because InitChecks reads the app index when it builds the OS
 * check and when it decides whether to add CheckPS. RunAllTests fills the list, runs each check in
 * list order, and returns them. PublishResults then reads each check's name, description, stored
 * Result and, for some types, Reason.
 */
namespace PreInstallCheck
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.IO;
  using System.Management;
  using System.Text;
  using CydaNia;
  using PreInstallCheck.Checks;

  /// <summary>
  /// Checks that the system is in a state where we can install.
  /// </summary>
  /// 
  public class PreinstallCheck
  {
    public void setAppIndex(string str)
    {
        strAppIndex = str; 
    }

    protected string strAppIndex = string.Empty;

    /// <summary>
    /// Runs all of the tests to determine if this computer
    /// is in a state where we can install the software.
    /// </summary>
    /// <returns>A list of test cases.</returns>
    public Check[] RunAllTests()
    {
      // InitChecks appends without clearing _checks, so each further call adds and runs another
      // full set alongside the earlier ones.
      InitChecks();

      foreach (Check each in _checks)
      {
        // A check that throws is logged and skipped, so its Result keeps whatever value it held
        // before, and the remaining checks still run.
        try
        {
          each.RunTest();
        }
        catch (System.Exception e)
        {
          MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
        }
      }
      return _checks.ToArray();
    }

    public static void PublishResults(Check[] results, string File)
    {
      try
      {
        string LineSeperator = Properties.Resource.PreinstallCheck_PublishResults__LineSeperator;
        string LineFeed = "\r\n";
        string TAB = "\t";
        StringBuilder sb = new StringBuilder();
        // ReportTitle is a static set by InitChecks, so it is empty until RunAllTests has run on
        // some instance.
        sb.Append(ReportTitle + LineFeed);
        foreach (Check each in results)
        {
          sb.Append(LineSeperator + LineFeed);
          sb.Append(TAB + Properties.Resource.PreinstallCheck_PublishResults_Name__ + TAB + each.TestName + LineFeed);
          sb.Append(TAB + Properties.Resource.PreinstallCheck_PublishResults_Description_ + TAB + each.Description + LineFeed);
          // The status text is picked by the numeric value of Result, which must be a valid index
          // into ReultStatus.
          sb.Append(TAB + Properties.Resource.PreinstallCheck_PublishResults_Status__ + TAB + each.ReultStatus[(int)each.Result] + LineFeed);
          if (each is SED)
          {
            SED sed = (SED)each;
            if (!string.IsNullOrEmpty(sed.Reason))
            {
              sb.Append(TAB + Properties.Resource.PreinstallCheck_PublishResults_Reason__ + TAB + sed.Reason + LineFeed);
            }
          }
          else if (each is MultipleHdd)
          {
            MultipleHdd multiple = (MultipleHdd)each;
            if (!string.IsNullOrEmpty(multiple.Reason))
            {
              // MultipleHdd reasons go on their own line and are appended raw with no line feed
              // after them, unlike the tab-separated SED and CheckUEFIBoot reasons.
              sb.Append(TAB + Properties.Resource.PreinstallCheck_PublishResults_Reason__ + LineFeed);
              sb.Append(multiple.Reason);
            }
          }
          else if (each is CheckUEFIBoot)
          {
            CheckUEFIBoot checkUefi = (CheckUEFIBoot)each;
            if (!string.IsNullOrEmpty(checkUefi.Reason))
            {
              sb.Append(TAB + Properties.Resource.PreinstallCheck_PublishResults_Reason__ + TAB + checkUefi.Reason + LineFeed);
            }
          }
        }
        // The report is written in one call, replacing any existing file. A failure here or while
        // building the text is only logged.
        System.IO.File.WriteAllText(File, sb.ToString());
      }
      catch (System.Exception e)
      {
        MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
      }
    }

    protected static string ReportTitle = "";

    /// <summary>
    /// Initializes the list of tests that we will run.
    /// </summary>
    /// <remarks>
    /// This is a memory management optimization in which 
    /// we only create the tests when we need to.
    /// </remarks>
    protected virtual void InitChecks()
    {
      ReportTitle = Properties.Resource.PreinstallCheck_PublishResults_Title;
      _checks.Add(new Checks.OS(strAppIndex));
      _checks.Add(new Checks.dotNetVersion());
      _checks.Add(new Checks.EVDABEX_MB());
      _checks.Add(new Checks.FixedMedia());
      _checks.Add(new Checks.FreeSpace());
      _checks.Add(new Checks.Memory());
      _checks.Add(new Checks.NumberOfPartitions());
      _checks.Add(new Checks.PhysicalDriveBootable());
      _checks.Add(new Checks.SCSI());
      _checks.Add(new Checks.SED());
      _checks.Add(new Checks.BitLocker());
      _checks.Add(new Checks.IntelRST());
      _checks.Add(new Checks.WindowsMBR());
      _checks.Add(new Checks.Keyboard());
      _checks.Add(new Checks.NetworkAdapter());
      _checks.Add(new Checks.DuplicatedHardDriveSNModel());
      _checks.Add(new Checks.CheckNotInitializedDisks());
			_checks.Add(new Checks.CheckGPT());
      _checks.Add(new Checks.IncompatibleSoftware());
      _checks.Add(new Checks.CheckUEFIBoot());

      // CheckPS is added only when the app index equals the integer value of AppIndex.Azure
      // written as a string.
      string tmpTest = ((int)Checks.AppIndex.Azure).ToString();
      if (strAppIndex.Equals(tmpTest))
      {
        _checks.Add(new Checks.CheckPS());
      }
    }

    protected List<Check> _checks = new List<Check>();
  }
}
