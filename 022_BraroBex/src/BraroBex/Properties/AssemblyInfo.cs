using System.Reflection;

// The setup of FDE for BitLocker 5.5 (Program and Upgrade50 upgrade an installed 5.0): UpgradeCheck compares this
// version with the installed tray program's.
[assembly: AssemblyVersion("5.5.0.0")]
