/*
 * Serializable pairing of a numeric response code with optional substitution strings; the
 * single-string constructor wraps its value in a one-element array.
 */
using System;

namespace CydaNia.Data.Types.CommonFramework
{
    [Serializable]
    public class PolicyServerResponseCodeValue
    {
        public int ResponseCode { get; set; }

        public string[] ResponseCodeSubstitutionValues { get; set; }

        public PolicyServerResponseCodeValue()
        {
        }

        public PolicyServerResponseCodeValue( ResponseCode responseCode, string[] responseCodeValues )
        {
            // The cast stores the enum's underlying number, so the property carries a plain int.
            ResponseCode = (int)responseCode;
            ResponseCodeSubstitutionValues = responseCodeValues;
        }

        public PolicyServerResponseCodeValue( ResponseCode responseCode, string singleValue )
            : this( responseCode, new[] { singleValue } )
        {
        }
    }
}
