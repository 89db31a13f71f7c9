using System;
using System.Data;

namespace CydaNia.Policy
{
	/// <summary>
	/// A policy whose value is the set of choices selected (PolicyDataType "MultipleSelect"), one PolicyValues row each.
	/// </summary>
	[Serializable] public class PolicyValueMultipleSelect : PolicyValue
	{
		protected string[] _value;
		protected string _policyDefaultValue;

		public string[] Value
		{
			get
			{
				return _value;
			}
			set
			{
				SetValue(value);
			}
		}

		public string DefaultValue
		{
			get
			{
				return _policyDefaultValue;
			}
		}

		protected override void SetValue(object val)
		{
			_value = (string[])val;
		}

		public PolicyValueMultipleSelect(DataRow policyDefinition, DataRow policyValue, DataSet policyFile)
			:base (policyDefinition, policyValue)
		{
			DataRow[] pval = policyFile.Tables["PolicyValues"].Select(string.Format("PolicyIndex='{0}'", policyDefinition["policyIndex"]), "ArrayIndex asc");

			_value = new string [pval.Length];
			for (int i=0; i<pval.Length; i++)
			{
				_value[i] = Convert.ToString(pval[i]["PolicyValue"]);
			}
			_policyDefaultValue = Convert.ToString(policyDefinition["PolicyDefaultValue"]);
		}
	}
}
