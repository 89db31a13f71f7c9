using System;
using System.Drawing;
using System.Drawing.PieChart;
using System.Windows.Forms;
using FDEForBitlocker.ZenroDex;
using CydaNia;
using CydaNia.LanraLio;

namespace EvtaTix
{
  /// <summary>
  /// The main window: what the FDE for BitLocker service reports over IPC (device, user, last sync and the
  /// encryption status of each volume), refreshed as often as the service refreshes it, and its sync button.
  /// </summary>
  public partial class AboutEvtaTix : Form
  {
    private bool syncRequested;

    public AboutEvtaTix()
    {
      InitializeComponent();
      RefreshStatus();
      refreshTimer.Start();
    }

    private void refreshTimer_Tick(object sender, EventArgs e)
    {
      RefreshStatus();
    }

    private void RefreshStatus()
    {
      try
      {
        var service = IPC.ipcServerInterface;
        labelDeviceValue.Text = service.DeviceID;
        labelUserValue.Text = service.UserName;
        labelLastSyncValue.Text = service.LastSyncTime.ToString();
        ShowVolumes(service.DisksStatus);
        if (syncRequested)
        {
          ShowSync(service);
        }
        else if (labelSyncStatus.Text == ServiceNotAvailable)
        {
          labelSyncStatus.Text = string.Empty;
        }
      }
      catch (Exception ex)
      {
        MATrace.WriteLine(MATrace.LogLevel.LvVerbose, ex.ToString());
        labelSyncStatus.Text = ServiceNotAvailable;
      }
    }

    private void ShowVolumes(FDEForBitlocker.EncryptionStatus[] volumes)
    {
      if (volumes == null)
      {
        volumes = new FDEForBitlocker.EncryptionStatus[0];
      }
      if (flowLayoutPanelVolumes.Controls.Count != volumes.Length)
      {
        while (flowLayoutPanelVolumes.Controls.Count > 0)
        {
          flowLayoutPanelVolumes.Controls[0].Dispose();
        }
        for (var i = 0; i < volumes.Length; i++)
        {
          flowLayoutPanelVolumes.Controls.Add(NewVolumeView());
        }
      }
      labelNoVolumes.Visible = volumes.Length == 0;
      for (var i = 0; i < volumes.Length; i++)
      {
        var view = (GroupBox)flowLayoutPanelVolumes.Controls[i];
        var pieChart = (PieChartControl)view.Controls[0];
        var encrypted = Math.Min(volumes[i].EncryptionPercentage, 100u);
        view.Text = volumes[i].DriveLetter;
        pieChart.Values = new decimal[] { 100 - encrypted, encrypted };
        view.Controls[1].Text = string.Format("{0}\n{1}% encrypted", volumes[i].Status, encrypted);
      }
    }

    private static GroupBox NewVolumeView()
    {
      var view = new GroupBox { Size = new Size(130, 170) };
      view.Controls.Add(new PieChartControl
      {
        Location = new Point(15, 20),
        Size = new Size(100, 100),
        Colors = new[] { Color.LightGray, Color.SteelBlue },
        ShadowStyle = ShadowStyle.GradualShadow,
        EdgeColorType = EdgeColorType.LighterThanSurface,
        InitialAngle = 90f
      });
      view.Controls.Add(new Label { Location = new Point(5, 125), Size = new Size(120, 40), TextAlign = ContentAlignment.TopCenter });
      return view;
    }

    private void armorButtonSync_Click(object sender, EventArgs e)
    {
      try
      {
        IPC.ipcServerInterface.SyncPolicies = true;
        syncRequested = true;
        armorButtonSync.Enabled = false;
        progressBarSync.Value = 0;
        labelSyncStatus.Text = "Syncing...";
      }
      catch (Exception ex)
      {
        MATrace.WriteLine(MATrace.LogLevel.LvVerbose, ex.ToString());
        labelSyncStatus.Text = ServiceNotAvailable;
      }
    }

    // The service takes the request (SyncPolicies back to false), goes through the stages of SyncProgress and
    // ends at 0 with SyncFailed telling how it went.
    private void ShowSync(IServerMethods service)
    {
      if (service.SyncPolicies)
      {
        return;
      }
      var progress = service.SyncProgress;
      if (progress != 0)
      {
        progressBarSync.Value = Math.Min(progress, progressBarSync.Maximum);
        return;
      }
      var failed = service.SyncFailed;
      syncRequested = false;
      armorButtonSync.Enabled = true;
      progressBarSync.Value = failed ? 0 : progressBarSync.Maximum;
      labelSyncStatus.Text = failed ? "Sync failed." : "Sync completed.";
    }

    private const string ServiceNotAvailable = "The service is not available.";
  }
}
