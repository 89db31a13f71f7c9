/*
 * Turns policy data rows into typed policy objects. The abstract base reads the metadata columns
 * shared by every policy from a definition row and a value row, and each subclass then reads its
 * own "PolicyValue" and "PolicyDefaultValue" columns in its own type: string, string array, int,
 * bool or bytes. Where a subclass offers a Value setter, the setter goes through the abstract
 * SetValue, which casts the object to that subclass's type. PolicyValueBool.ParseBoolean is also
 * used by the base constructor for its yes/no columns.
 */
using System;
using System.Data;

namespace CydaNia.Policy
{
	/// <summary>
	/// Base for every policy value. Its metadata fields are protected and have getters only, so
	/// after construction only subclasses can change them.
	/// </summary>
	[Serializable] public abstract class PolicyValue
	{
		protected int _policyIndex;
		protected string _policyName;
		protected int _applicationIndex;
		protected string _policyDescription;
		protected string _policyDataType;
		protected string _policyEnforcer;
		protected int _policyParentID;
		protected bool _policyMultipleValue;
		protected string _applicationName;
		protected string _applicationType;
		protected string _state;
		protected string _policyType;

		protected int _valueIndex;
		protected int _groupIndex;
		protected int _arrayIndex;
		protected int _complexParentIndex;
		protected bool _policyActivated;
		protected int _policyUserType;
		protected bool _policyCopiedFromParent;
		protected Guid _policyCreatorID;
		protected System.DateTime _modTimestamp;
		protected string _tableName;
		/// <summary>
		/// Holds the definition's PolicyRange text, or an empty string when that column cannot be
		/// read.
		/// </summary>
		protected string _range;

		public string PolicyRange
		{
			get
			{
				return _range;
			}
		}

		public string Application
		{
			get
			{
				return _applicationName;
			}
		}

		public string Description
		{
			get
			{
				return _policyDescription;
			}
		}

		public int Index
		{
			get
			{
				return  _policyIndex;
			}
		}

		public string PolicyName
		{
			get
			{
				return _policyName;
			}
		}

		public int ApplicationIndex
		{
			get
			{
				return _applicationIndex;
			}
		}

		public string ApplicationType
		{
			get
			{
				return _applicationType;
			}
		}

		/// <summary>
		/// The placeholders start at {1}, so the policy index ({0}) and the application index ({2})
		/// are passed in but not written out, and the range is not passed at all.
		/// </summary>
		public override string ToString()
		{
			return 
				string.Format(
				"PolicyName: {1}, PolicyDescription: {3}, PolicyDataType: {4}, PolicyEnforcer: {5}, " +
				"PolicyParentId: {6}, PolicyMultipleValue: {7}, ApplicationName: {8}, ApplicationType: {9}, " +
				"State: {10}, PolicyType: {11}, ValueIndex: {12}, GroupIndex: {13}, ArrayIndex: {14}, " +
				"ComplexParentIndex: {15}, PolicyActivated: {16}, PolicyUserType: {17}, " +
				"PolicyCopiedFromParent: {18}, PolicyCreatorId: {19}, ModTimestamp: {20}, TableName: {21}",
				_policyIndex, _policyName, _applicationIndex, _policyDescription, _policyDataType, _policyEnforcer, _policyParentID,
				_policyMultipleValue, _applicationName, _applicationType, _state, _policyType, _valueIndex, _groupIndex, _arrayIndex,
				_complexParentIndex, _policyActivated, _policyUserType,_policyCopiedFromParent, _policyCreatorID, _modTimestamp, _tableName);
		}


		public int ArrayIndex
		{
			get
			{
				return this._arrayIndex;
			}
		}

		public int ComplexParentIndex
		{
			get
			{
				return this._complexParentIndex;
			}
		}

		public int GroupdIndex
		{
			get
			{
				return this._groupIndex;
			}
		}

		public DateTime ModTimestamp
		{ 
			get
			{
				return this._modTimestamp;
			}
		}

		public bool Activated
		{
			get
			{
				return this._policyActivated;
			}
		}

		public bool CopiedFromParent
		{
			get
			{
				return this._policyCopiedFromParent;
			}
		}

		public Guid CreatorId
		{
			get
			{
				return this._policyCreatorID;
			}
		}

		public string DataType
		{
			get
			{
				return this._policyDataType;
			}
		}

		public string Enforcer
		{
			get
			{
				return this._policyEnforcer;
			}
		}

		public bool MultipleValue
		{
			get
			{
				return this._policyMultipleValue;
			}
		}

		public string Name
		{
			get
			{
				return this._policyName;
			}
		}

		public int ParentId
		{
			get
			{
				return this._policyParentID;
			}
		}

		public string Type
		{
			get
			{
				return this._policyType;
			}
		}

		public int UserType
		{
			get
			{
				return this._policyUserType;
			}
		}

		public string State
		{ 
			get
			{
				return _state;
			}
		}

		public string TableName
		{
			get
			{
				return this._tableName;
			}
		}

		public int ValueIndex
		{
			get
			{
				return this._valueIndex;
			}
		}
		/// <summary>
		/// Each subclass casts the object to its own value type, so a value of the wrong type
		/// throws InvalidCastException from that cast.
		/// </summary>
		abstract protected void SetValue(object val);

		/// <summary>
		/// Copies each argument straight into its field, with no conversion; PolicyValueStringArray
		/// uses this form when it builds a policy without data rows.
		/// </summary>
		public PolicyValue (int policyIndex, string policyName, int applicationIndex, string policyDescription, string policyDataType,
			string policyEnforcer, int policyParentID, bool policyMultipleValue, string applicationName, 
			string applicationType, string state, string policyType, int valueIndex, int groupIndex, int arrayIndex, 
			int complexParentIndex, bool policyActivated, int policyUserType, bool policyCopiedFromParent, Guid policyCreatorID, 
			System.DateTime modTimestamp, string tableName, string range) 
		{ 
			_policyIndex = policyIndex;
			_policyName = policyName;
			_applicationIndex = applicationIndex;
			_policyDescription = policyDescription;
			_policyDataType = policyDataType;
			_policyEnforcer = policyEnforcer;
			_policyParentID = policyParentID;
			_policyMultipleValue = policyMultipleValue;
			_applicationName = applicationName;
			_applicationType = applicationType;
			_state = state;
			_policyType = policyType;
			_valueIndex = valueIndex;
			_groupIndex = groupIndex;
			_arrayIndex = arrayIndex;
			_complexParentIndex = complexParentIndex;
			_policyActivated = policyActivated;
			_policyUserType = policyUserType;
			_policyCopiedFromParent = policyCopiedFromParent;
			_policyCreatorID = policyCreatorID;
			_modTimestamp = modTimestamp;
			_tableName = tableName;
			_range = range;
		}

		// Create a constructor by giving it the policy definition and policy value rows
        public PolicyValue(DataRow policyDefinition, DataRow policyValue)
        {
            // Convert.ToInt32 throws on a DBNull or non-numeric column, so the definition and
            // value rows must carry every integer column read here. Convert.ToString turns DBNull
            // into an empty string instead.
            _policyIndex = Convert.ToInt32(policyDefinition["policyIndex"]);
            _policyName = Convert.ToString(policyDefinition["PolicyName"]);
            _applicationName = Convert.ToString(policyDefinition["applicationName"]);
            _applicationIndex = Convert.ToInt32(policyDefinition["ApplicationIndex"]);
            _policyDescription = Convert.ToString(policyDefinition["PolicyDescription"]);
            _policyDataType = Convert.ToString(policyDefinition["PolicyDataType"]);
            _policyEnforcer = Convert.ToString(policyDefinition["PolicyEnforcer"]);
            _policyParentID = Convert.ToInt32(policyDefinition["PolicyParentID"]);
            // Only "yes" or "true", in any case, set this flag; an empty or DBNull column gives
            // false.
            _policyMultipleValue = PolicyValueBool.ParseBoolean(policyDefinition["PolicyMultipleValue"]);
            _applicationName = Convert.ToString(policyDefinition["ApplicationName"]);
            _applicationType = Convert.ToString(policyDefinition["ApplicationType"]);
            _state = Convert.ToString(policyDefinition["state"]);
            _policyType = Convert.ToString(policyDefinition["PolicyType"]);
            _valueIndex = Convert.ToInt32(policyValue["ValueIndex"]);
            _groupIndex = Convert.ToInt32(policyValue["GroupIndex"]);
            _arrayIndex = Convert.ToInt32(policyValue["ArrayIndex"]);
            _complexParentIndex = Convert.ToInt32(policyValue["ComplexParentIndex"]);
            _policyActivated = PolicyValueBool.ParseBoolean(policyValue["PolicyActivated"]);
            _policyUserType = Convert.ToInt32(policyValue["PolicyUserType"]);
            _policyCopiedFromParent = PolicyValueBool.ParseBoolean(policyValue["PolicyCopiedFromParent"]);

            // Only a malformed GUID string falls back to Guid.Empty. A DBNull or non-string value
            // throws from the (string) cast, and this catch does not handle that.
            try
            {
                _policyCreatorID = new Guid((string)policyValue["PolicyCreatorID"]);
            }
            catch (FormatException)
            {
                _policyCreatorID = Guid.Empty;
            }

            // Any failure here, such as the PolicyRange column being absent from the definition
            // table, leaves the range as an empty string.
            try
            {
                _range = Convert.ToString(policyDefinition["PolicyRange"]);
            }
            catch
            {
                _range = "";
            }

            // Convert.ToDateTime throws on DBNull, so every value row needs a ModTimestamp.
            _modTimestamp = Convert.ToDateTime(policyValue["ModTimestamp"]);
            _tableName = Convert.ToString(policyValue["TableName"]);
        }
	}

	[Serializable] public class PolicyValueString : PolicyValue
	{
		protected string _value;
		protected string _policyDefaultValue;

        public PolicyValueString(DataRow policyDefinition, DataRow policyValue)
            : base (policyDefinition, policyValue)
        {
            // A DBNull value or default becomes an empty string, not null.
            _value = Convert.ToString(policyValue["PolicyValue"]);
            _policyDefaultValue = Convert.ToString(policyDefinition["PolicyDefaultValue"]);
        }

		public string Value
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
			_value = (string)val;
		}
	}

	[Serializable]  public class PolicyValueStringArray : PolicyValue
	{
		protected string[] _value;
		protected string _policyDefaultValue;		
		
		/// <summary>
		/// The setter replaces the whole array reference; it does not copy the given array.
		/// </summary>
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

		/// <summary>
		/// This form sets no value, so Value and DefaultValue stay null until a value is assigned.
		/// </summary>
		public PolicyValueStringArray(int policyIndex, string policyName, int applicationIndex, string policyDescription, string policyDataType,
			string policyEnforcer, int policyParentID, bool policyMultipleValue, string applicationName, 
			string applicationType, string state, string policyType, int valueIndex, int groupIndex, int arrayIndex,
			int complexParentIndex, bool policyActivated, int policyUserType, bool policyCopiedFromParent, Guid policyCreatorID, 
			System.DateTime modTimestamp, string tableName, string range) 
			: base (policyIndex, policyName, applicationIndex, policyDescription, policyDataType,
			policyEnforcer, policyParentID, policyMultipleValue, applicationName, 
			applicationType, state, policyType, valueIndex, groupIndex, arrayIndex,
			complexParentIndex, policyActivated, policyUserType, policyCopiedFromParent, policyCreatorID, 
			modTimestamp, tableName, range)
		{
		}

		public PolicyValueStringArray(DataRow policyDefinition, DataRow policyValue, DataSet policyFile)
			:base (policyDefinition, policyValue)
		{
			// Collects every PolicyValues row with this definition's index, sorted by ArrayIndex.
			// For example, rows with ArrayIndex 2, 0, 1 holding "c", "a", "b" give Value = ["a",
			// "b", "c"]. With no matching rows, Value is an empty array. The policyValue row is
			// used only by the base constructor.
			DataRow[] pval = policyFile.Tables["PolicyValues"].Select(string.Format("PolicyIndex='{0}'", policyDefinition["policyIndex"]), "ArrayIndex asc");

			_value = new string [pval.Length];
			for (int i=0; i<pval.Length; i++)
			{
				DataRow row = pval[i];
				_value[i] = Convert.ToString(row["PolicyValue"]);
			}
			_policyDefaultValue = Convert.ToString(policyDefinition["PolicyDefaultValue"]);
		}
	}

    [Serializable]
	public class PolicyValueInt : PolicyValue
	{
		protected int _value;
		protected int _policyDefaultValue;		
		
		public PolicyValueInt (DataRow policyDefinition, DataRow policyValue)
			: base (policyDefinition, policyValue)
		{
			// A numeric string such as "5" gives 5; a non-numeric or DBNull column throws.
			_value = Convert.ToInt32(policyValue["PolicyValue"]);
			_policyDefaultValue = Convert.ToInt32(policyDefinition["PolicyDefaultValue"]);
        }

		public int DefaultValue
		{
			get
			{
				return _policyDefaultValue;
			}
		}

		public int Value
		{
			get
			{
				return _value;
			}
			// Changes only this instance. The Q&A login uses it to lower the required number of
			// answers to the number of configured questions.
			set
			{
				SetValue(value);
			}
		}

		protected override void SetValue(object val)
		{
			_value = (int) val;
		}
	}

	[Serializable] public class PolicyValueBool : PolicyValue
	{
        /// <summary>
        /// Convert.ToString turns null and DBNull into an empty string, so this overload gives
        /// false for them instead of throwing.
        /// </summary>
        public static bool ParseBoolean(object o)
        {
            string s = Convert.ToString(o);
            return ParseBoolean(s);
        }
        /// <summary>
        /// Only "yes" and "true", in any case, give true. Everything else gives false, including
        /// "1" and "on". A null string throws at ToLowerInvariant.
        /// </summary>
        public static bool ParseBoolean(string s)
        {
            s = s.ToLowerInvariant();

            switch (s)
            {
                case "yes":
                case "true":
                    return true;
            }
            return false;
        }

        protected bool _value;
        protected bool _policyDefaultValue;		

		public PolicyValueBool(DataRow policyDefinition, DataRow policyValue)
            : base (policyDefinition, policyValue)
        {
            // Both columns are cast straight to string, so a DBNull here throws, unlike the base
            // constructor's object overload.
            _value = ParseBoolean((string)policyValue["PolicyValue"]);
            _policyDefaultValue = ParseBoolean((string)policyDefinition["PolicyDefaultValue"]);
		}

		public bool Value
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

		protected override void SetValue(object val)
		{
			_value = (bool) val;
		}
	}

	[Serializable] public class PolicyValueFile : PolicyValue
	{
		/// <summary>
		/// Raw bytes of the file policy. Null means no data was found.
		/// </summary>
		protected byte[] _value = null;
		protected byte[] _policyDefaultValue = null;
		

		public PolicyValueFile(DataRow policyDefinition, DataRow policyValue):
			base(policyDefinition, policyValue)
		{
            // The value is encoded as UTF-16 but the default as UTF-8, so the same text gives byte
            // arrays of different lengths. For example, "AB" gives 4 bytes as the value and 2 as
            // the default.
            _value = System.Text.Encoding.Unicode.GetBytes((string)policyValue["PolicyValue"]);
            _policyDefaultValue = System.Text.Encoding.UTF8.GetBytes((string)policyDefinition["PolicyDefaultValue"]);
        }

		public PolicyValueFile(DataRow policyDefinition, DataRow policyValue, DataSet pfiles):
			base(policyDefinition, policyValue)
		{
            _value = null;
			// Looks in the first table of pfiles for the first row whose Index, compared as text,
			// equals this policy's ValueIndex. The first match wins.
			foreach(DataRow d in pfiles.Tables[0].Rows)
			{
				if(d["Index"].ToString() == _valueIndex.ToString())
				{
					_value = System.Text.Encoding.Unicode.GetBytes((string)d["Data"]);
					break;
				}
			}

			// Falls back to the row's own PolicyValue only when no file row matched and the column
			// is not DBNull. Otherwise Value stays null.
			if(_value == null && policyValue["PolicyValue"] != null && !(policyValue["PolicyValue"] is DBNull))
			{
				_value = System.Text.Encoding.Unicode.GetBytes((string)policyValue["PolicyValue"]);
			}
			_policyDefaultValue = System.Text.Encoding.UTF8.GetBytes((string)policyDefinition["PolicyDefaultValue"]);
		}

		/// <summary>
		/// File policies have no Value setter, and any call here throws NotSupportedException.
		/// </summary>
		protected override void SetValue(object val)
		{
			throw new NotSupportedException();
		}

		public byte[] Value
		{
			get
			{
				return _value;
			}
		}
	}

	[Serializable] public class PolicyValueArray : PolicyValue
	{
		protected PolicyValue[][] _value=null;
		protected bool _enabled= false;
		protected PolicyValue[] _policyDefaultValue = null;

		/// <summary>
		/// Reports _enabled, which this class initialises to false.
		/// </summary>
		public bool ArrayEnabled
		{
			get {return _enabled;	}
		}
		/// <summary>
		/// Only the base metadata is read here; policyFile and fileDataForPolicies are not read by
		/// this constructor, so _value stays null.
		/// </summary>
		public PolicyValueArray(DataRow policyDefinition, DataRow policyValue, DataSet policyFile, DataSet fileDataForPolicies):
			base(policyDefinition, policyValue)
		{        
		}

		/// <summary>
		/// Assigning a value to an array policy is not supported and throws NotSupportedException.
		/// </summary>
		protected override void SetValue(object val)
		{
			throw new NotSupportedException();
		}
	}
}
