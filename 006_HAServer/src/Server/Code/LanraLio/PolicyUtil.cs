/*
 * Reads the device-encryption policy for the running application and reduces it to an encryption
 * action. GetEncryptionDevicePolicyValue picks the policy index by application. It returns null
 * when there is no connection, when the application is neither FDE nor ApplicationCENitro, or when
 * reading the policy throws.
 */
using System;
using CydaNia.Policy;

namespace CydaNia.LanraLio
{
    public class PolicyUtil
    {
        public static CydaNia.Policy.PolicyValueBool GetEncryptionDevicePolicyValue(ServerCommunications serverComm)
        {
            if (serverComm == null)
            {
                return null;
            }

            CydaNia.Policy.PolicyValueBool encryptDevice = null;
            // A policy value of another type makes the cast throw, and the catch turns that into a
            // logged null result.
            try
            {
                if (serverComm.GetServerData.ApplicationIndex == CydaNia.ApplicationIndex.FDE)
                {
                    encryptDevice = ((CydaNia.Policy.PolicyValueBool)serverComm.GetPolicy(CydaNia.Policy.PolicyIndex.TM_FDE_ENCRYPTDEVICE));
                }
                else if (serverComm.GetServerData.ApplicationIndex == CydaNia.ApplicationIndex.ApplicationCENitro)
                {
                    encryptDevice = ((CydaNia.Policy.PolicyValueBool)serverComm.GetPolicy(CydaNia.Policy.PolicyIndex.CloudEndpointEncryptScratchSpace));
                }
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Message, "Fail to GetEncryptionDevicePolicyValue with Exception: " + ex.ToString());
            }

            return encryptDevice;
        }

        public static EncryptionStatus GetEncryptionStatusFromPolicy(ServerCommunications serverComm)
        {
            // Only a present policy set to true yields Encrypting. A false, missing or failed
            // policy leaves TakeNoAction.
            EncryptionStatus encryptDevice = EncryptionStatus.TakeNoAction;

            CydaNia.Policy.PolicyValueBool encryptionPolicy = GetEncryptionDevicePolicyValue(serverComm);

            if (encryptionPolicy != null)
            {
                if (encryptionPolicy.Value)
                {
                    encryptDevice = EncryptionStatus.Encrypting;
                }
            }

            return encryptDevice;
        }
    }
}
