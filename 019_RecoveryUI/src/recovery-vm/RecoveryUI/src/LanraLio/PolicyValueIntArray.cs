using System;
using System.Data;

namespace CydaNia.Policy
{
	/// <summary>
	/// A policy whose value is a list of numbers, one PolicyValues row each (the Wi-Fi priorities, policy 19045).
	/// </summary>
	[Serializable] public class PolicyValueIntArray : PolicyValue
	{
		protected int[] _value;

		public int[] Value
		{
			get
			{
				return _value;
			}
		}

		protected override void SetValue(object val)
		{
			_value = (int[])val;
		}

		public PolicyValueIntArray(DataRow policyDefinition, DataRow policyValue, DataSet policyFile)
			:base (policyDefinition, policyValue)
		{
			DataRow[] pval = policyFile.Tables["PolicyValues"].Select(string.Format("PolicyIndex='{0}'", policyDefinition["policyIndex"]), "ArrayIndex asc");

			_value = new int [pval.Length];
			for (int i=0; i<pval.Length; i++)
			{
				_value[i] = Convert.ToInt32(pval[i]["PolicyValue"]);
			}
		}
	}
}
