/*
 * Provides an installer class that installation tools pick up through its RunInstaller attribute;
 * its constructor subscribes six lifecycle events (before and after install, before and after
 * uninstall, committed, and before rollback) to handlers with empty bodies, so each of those
 * phases completes without doing any work.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;

namespace DummyCustomAction
{
    /// <summary>
    /// RunInstaller(true) marks this Installer subclass to be invoked when an installer tool
    /// processes the assembly.
    /// </summary>
    [RunInstaller(true)]
    public class CustomAction : System.Configuration.Install.Installer
    {
        public CustomAction()
        {
            // Any exception thrown while subscribing is swallowed, so construction never fails.
            try
            {
                this.BeforeInstall += new InstallEventHandler(DummyBeforeInstall);
                this.AfterInstall += new InstallEventHandler(DummyAfterInstall);
                this.AfterUninstall += new InstallEventHandler(DummyAfterUnInstall);
                this.BeforeUninstall += new InstallEventHandler(DummyBeforeUnInstall);
                this.Committed += new InstallEventHandler(DummyCommitted);
                this.BeforeRollback += new InstallEventHandler(DummyBeforeRollBack);
            }
            catch (Exception)
            {
            }
        }

        public void DummyAfterInstall(object sender, InstallEventArgs e)
        {
        }
         public void DummyBeforeInstall(object sender, InstallEventArgs e)
        {
        }

        public void DummyAfterUnInstall(object sender, InstallEventArgs e)
        {
        }
        public void DummyBeforeUnInstall(object sender, InstallEventArgs e)
        {
        }
        public void DummyCommitted(object sender, InstallEventArgs e)
        {
        }
        public void DummyBeforeRollBack(object sender, InstallEventArgs e)
        {
        }
    }
}
