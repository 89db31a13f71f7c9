using System;
using System.Data;

namespace CydaNia.Policy
{
	/// <summary>
	/// A policy whose value is a list of texts, one PolicyValues row each (the Wi-Fi policies 19041-19044).
	/// </summary>
	[Serializable] public class PolicyValueStringArrayEX : PolicyValue
	{
		protected string[] _value;

		public string[] Value
		{
			get
			{
				return _value;
			}
		}

		protected override void SetValue(object val)
		{
			_value = (string[])val;
		}

		public PolicyValueStringArrayEX(DataRow policyDefinition, DataRow policyValue, DataSet policyFile)
			:base (policyDefinition, policyValue)
		{
			DataRow[] pval = policyFile.Tables["PolicyValues"].Select(string.Format("PolicyIndex='{0}'", policyDefinition["policyIndex"]), "ArrayIndex asc");

			_value = new string [pval.Length];
			for (int i=0; i<pval.Length; i++)
			{
				_value[i] = Convert.ToString(pval[i]["PolicyValue"]);
			}
		}
	}
}
