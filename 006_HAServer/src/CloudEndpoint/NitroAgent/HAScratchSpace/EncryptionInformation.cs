/*
 * Holds Wi-Fi credential records (username, password, SSID and encryption type, plus a priority in
 * the derived type) and turns lists of them to and from JSON through VELNENORClient. Both record
 * types are marked serializable.
 */
using System;
using System.Collections.Generic;
using CydaNia;
using CydaNia.VELNENORServer;

namespace CydaNia.LanraLio
{
    [Serializable]
    public class EncryptionInformation
    {
        public String username;
        public String password;
        public WiFiEncryptionType encryption;
        public string ssid;
    }

    [Serializable]
    public class PSEncryptionInformation : EncryptionInformation
    {
        public int priority;
    }

    public class WiFiScratchSpace
    {
        public static System.Object WpaLock = new System.Object();

        public static string ConvertToJson(List<EncryptionInformation> knownWiFi)
        {
            return VELNENORClient.ConvertToJson(knownWiFi);
        }

        public static List<EncryptionInformation> ConvertFromJson(string json)
        {
            return VELNENORClient.ConvertFromJson<List<EncryptionInformation>>(json);
        }

    }
}
