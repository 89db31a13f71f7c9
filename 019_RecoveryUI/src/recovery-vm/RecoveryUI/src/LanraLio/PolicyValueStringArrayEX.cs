using System;
using System.Data;

namespace CydaNia.Policy
{
	/// <summary>
	/// A policy whose value is a list of texts, one PolicyValues row each (the Wi-Fi policies 19041-19044):
	/// a string array policy under the name its caller uses.
	/// </summary>
	[Serializable] public class PolicyValueStringArrayEX : PolicyValueStringArray
	{
		public PolicyValueStringArrayEX(DataRow policyDefinition, DataRow policyValue, DataSet policyFile)
			:base (policyDefinition, policyValue, policyFile)
		{
		}
	}
}
