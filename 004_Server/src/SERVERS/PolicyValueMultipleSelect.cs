using System;
using System.Data;

namespace CydaNia.Policy
{
	/// <summary>
	/// A policy whose value is the set of choices selected (PolicyDataType "MultipleSelect"), one PolicyValues row each:
	/// a string array policy under the name its callers use.
	/// </summary>
	[Serializable] public class PolicyValueMultipleSelect : PolicyValueStringArray
	{
		public PolicyValueMultipleSelect(DataRow policyDefinition, DataRow policyValue, DataSet policyFile)
			:base (policyDefinition, policyValue, policyFile)
		{
		}
	}
}
