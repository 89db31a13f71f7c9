namespace NetworkControl
{
    /// <summary>
    /// What GetNetDetailInfo found out about the network card, the network, DNS and the policy server.
    /// </summary>
    public class CNetDetailInfo
    {
        public bool bNetCardExist;
        public bool bIPDetected;
        public bool bLinkStatusUp;
        public bool bHostResolved;
        public bool bPSConnected;
        public bool bDNSInfoExist;
        public bool bPSAddrDetected;
        public string strNICInfo;
        public string strNetworkInfo;
        public string strDNSInfo;
        public string strPolicyAddr;
        public string strHostResolve;
        public string strPSConnect;
    }
}
