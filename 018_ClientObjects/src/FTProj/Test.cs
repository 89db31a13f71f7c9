/*
 * Runs a client installation sequence against a policy host and prints a console message for each
 * failed step before returning early. It pings and connects under a new device id, then registers
 * the machine with the enterprise, downloads and authenticates against policy access data, obtains
 * an application policy, and sends three event log batches. MADevice, MAPAF, MAPolicy and MALogs
 * all share the one connected MAClient.
 */
using System;
using CydaNia;
using System.Runtime.InteropServices;
using System.Data;
using Microsoft.Win32;
using CydaNia.PALib;

namespace CydaNia
{
	public class Test
	{
		public static void Install(string UserID,string password,string host,string enterprise)
		{
			// create a new device id
			string  deviceID=Guid.NewGuid().ToString();
					
			if (MAClient.Ping(host,30000)==false)
			{
				Console.WriteLine("Server cannot be found.");
				return;
			}

			// connect to host
			MAClient mc=new MAClient(host," ",deviceID,System.Environment.MachineName,null);
			if (mc.IsConnected()==false)
			{
				Console.WriteLine("FAILED TO CONNECT - ");
				Console.WriteLine(MAClient.ErrorStr);
				return;
			}
					
			MADevice dc=new MADevice(mc);
			MAPAF paf=new MAPAF(mc);

			// associate enterprise with device 
			if (dc.SetupClientDevice(System.Environment.MachineName,enterprise)==false)
			{
				Console.WriteLine("Please verify the user credentials and host information before continuing.");
				return;
			}
							
			// ceck whether we can successfully download policy for this machine
			paf.GetPAFileForClient();
			// The checks run in this order so that a null result or one with no tables is rejected
			// before Tables[0] is indexed; an empty first table also counts as failure.
			if (paf.CurrentPAF == null || paf.CurrentPAF.Tables.Count == 0 || paf.CurrentPAF.Tables[0].Rows.Count == 0)
			{	
				Console.WriteLine("User information could not be obtained from the PolicyServer host.");
				return;
			}

			// check whether the user can use this machine and authenticate him
			if (paf.AuthenticateUserOnDevice(UserID,password)==false && paf.ErrorStr!="")
			{
				Console.WriteLine("Error: "+paf.ErrorStr);
				Console.WriteLine("The system is unable to authenticate this user, please verify the user credentials and host information before continuing.");
				return;
			}

			// check whether the policy host supports the desired product
			MAPolicy mp=new MAPolicy(mc);
			DataSet policy=mp.GetApplicationPolicyFile("DataArmor",UserID,deviceID);
			if (policy == null)
			{
				// if we could not find a policy file for this specific user
				// try to find the default policy file (i.e. for *)
				policy=mp.GetApplicationPolicyFile(1,-1);
				if (policy==null)
				{
					Console.WriteLine("Security policy information could not be obtained from the PolicyServer.");
					return;
				}
			}

			// A null byte array here is treated as a rejected user name and password, whatever
			// AuthenticateUserOnDevice returned earlier.
			byte[] result=paf.IsAuthenticated(UserID,password);
			if (result==null)
			{
				Console.WriteLine("Invalid user name/password combination, please try again.");
				return;
			}
			
						policy=mp.GetApplicationPolicyFile("DataArmor",UserID,deviceID);
						MALogs ls=new MALogs(mc);

						// The first batch holds two identical rows and is sent as one XML document
						// in a single WriteEventLogs call.
						EventLog lts = new EventLog();
						lts.ErrorLog.AddErrorLogRow(mc.DeviceID,UserID,"DataArmor","400004","100015","100009","DataArmor encryption incomplete - MB currently encrypted",DateTime.UtcNow);
	
						lts.ErrorLog.AddErrorLogRow(mc.DeviceID,UserID,"DataArmor","400004","100015","100009","DataArmor encryption incomplete - MB currently encrypted",DateTime.UtcNow);

						if (ls.WriteEventLogs(lts.GetXml())==false)
						{		
							Console.WriteLine("WriteEventLogs 1 failed");
							return;
						}	

						// A fresh EventLog for each batch keeps rows that were already sent out of
						// the next call.
						lts = new EventLog();
						lts.ErrorLog.AddErrorLogRow(mc.DeviceID,UserID,"DataArmor","400004","100015","100009","DataArmor encryption incomplete - MB currently encrypted",DateTime.UtcNow);

						if (ls.WriteEventLogs(lts.GetXml())==false)
						{
							Console.WriteLine("WriteEventLogs 2 failed");
							return;
						}	
		
						lts = new EventLog();
						lts.ErrorLog.AddErrorLogRow(mc.DeviceID,UserID,"DataArmor","400008","100015","100009","DataArmor encryption incomplete - MB currently encrypted",DateTime.UtcNow);

		
						if (ls.WriteEventLogs(lts.GetXml())==false)
						{
							Console.WriteLine("WriteEventLogs 3 failed");
						}
		}
	}
}
