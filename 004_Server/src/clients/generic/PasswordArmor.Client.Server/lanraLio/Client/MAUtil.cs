using System.Security;
using System.ServiceProcess;
using System.Management;
using System.Security.Principal;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;
using System.IO.Pipes;
using System.Security.AccessControl;
using CydaNia;
using CydaNia.Documentation;
using CydaNia.Extensions;
using CydaNia.Hardware;
using CydaNia.Hardware.Data;
using CydaNia.PowerSaver;
using LanraLio;
using LanraLio.Client.Framework.Properties;
using CydaNia.ServiceManagement;
using CydaNia.FDE._3rdParty.BopitMonitor;
using CydaNia.VELNENORServer;
using CydaNia.VELNENORServer.Internal;
using CydaNia.Cryptography;
using CydaNia.UserManagement.Data.Types;
using CydaNia.Util;
using CydaNia.Interop.Security.Principal;
using CydaNia.Agurment.Management;
using CydaNia.Data.Types.HostPolicy;
using CydaNia.Data.Types;
using CydaNia.Driver.Client.Core;
using ChkSumInstallerWrapper;
using CydaNia.Interop.NetApi32;
using CydaNia.Driver.Client.Core.AdminControl;

namespace CydaNia
{
}
