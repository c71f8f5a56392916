// Stand-in for OpenNETCF.Net.NetworkInformation, a device library: the handheld's one wireless
// adapter, with only the members yStock calls. Every network saved as preferred is taken to be in
// range, so the adapter sees it nearby and connects to it by name.
using System.Collections.Generic;

namespace OpenNETCF.Net.NetworkInformation
{
    public enum AuthenticationMode { Open, Shared, WPA, WPAPSK, WPA2, WPA2PSK }

    public enum WEPStatus { WEPEnabled, WEPDisabled, TKIPEnabled, AESEnabled }

    public class EAPParameters { }

    public class AccessPoint
    {
        public AccessPoint(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class AccessPointCollection : List<AccessPoint> { }

    public interface INetworkInterface { }

    public class WirelessZeroConfigNetworkInterface : INetworkInterface
    {
        private readonly List<string> preferred = new List<string>();

        public AccessPointCollection NearbyAccessPoints
        {
            get
            {
                AccessPointCollection aps = new AccessPointCollection();
                foreach (string name in preferred)
                    aps.Add(new AccessPoint(name));
                return aps;
            }
        }

        public bool AddPreferredNetwork(AccessPoint ap)
        {
            if (!preferred.Contains(ap.Name))
                preferred.Add(ap.Name);
            return true;
        }

        public bool AddPreferredNetwork(string SSID, bool infrastructure, string key, int index,
            AuthenticationMode authMode, WEPStatus encryptionMode, EAPParameters eapParams)
        {
            return AddPreferredNetwork(new AccessPoint(SSID));
        }

        public bool ConnectToPreferredNetwork(string SSID)
        {
            return preferred.Contains(SSID);
        }
    }

    public static class NetworkInterface
    {
        private static readonly WirelessZeroConfigNetworkInterface adapter = new WirelessZeroConfigNetworkInterface();

        public static INetworkInterface[] GetAllNetworkInterfaces()
        {
            return new INetworkInterface[] { adapter };
        }
    }
}
