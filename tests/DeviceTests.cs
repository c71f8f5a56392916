/*
 * Tests of the device helpers: DeviceID's id strings, MyWifi switching the wireless adapter's
 * power while a power-state registry entry exists and failing without it, clearing a notification
 * option, and connecting to access points through both overloads.
 */
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using OpenNETCF.Net.NetworkInformation;
using Xunit;

namespace yStock.Tests
{
    public class DeviceTests
    {
        /// <summary>
        /// A value for the adapter must exist under this key for the power calls to succeed.
        /// </summary>
        private const string PowerKey = @"System\CurrentControlSet\Control\POWER\State";
        private const string Wlan = "{98C5250D-C29A-4985-AE5F-AFE5367E5006}\\WLAN1";

        /// <summary>
        /// Reads the adapter's current power state through the coredll power API; flag 1 passes the
        /// device by its name string.
        /// </summary>
        [DllImport("coredll.dll")]
        private static extern int GetDevicePower(string pvDevice, int Flags, ref DevicePowerState state);

        private static DevicePowerState Power()
        {
            // Starts as unspecified, so a failed read is not mistaken for On or Off.
            DevicePowerState state = DevicePowerState.PwrDeviceUnspecified;
            GetDevicePower(Wlan, 1, ref state);
            return state;
        }

        [Fact]
        public void DeviceID_ReadsTheHandheldsIdAfterTheTooSmallBufferAndEncodesIt()
        {
            // The 32-character form begins with the 16 digits of the 16-character form, and the
            // dashed forms group the same digits by four.
            Assert.Equal("5000-6F00-6300-6B00-6500-7400-5000-4300-2143-6587-A9CB-ED0F-1357-9BDF-0246-8ACE", DeviceID.GetDeviceID());
            Assert.Equal("337733ff39539b5b", DeviceID.GetDeviceID16());
            Assert.Equal("3377-33ff-3953-9b5b", DeviceID.GetDeviceID_16());
            Assert.Equal("337733ff39539b5b1ad0fe9c2365cfa9", DeviceID.GetDeviceID32());
            Assert.Equal("3377-33ff-3953-9b5b-1ad0-fe9c-2365-cfa9", DeviceID.GetDeviceID_32());
        }

        [Fact]
        public void WifiPower_FollowsTheRegisteredPowerEntryAndFailsWithoutOne()
        {
            // Value 0 is enough, since only the entry's presence matters; finally removes it so
            // the last two asserts run without one.
            Registry.LocalMachine.CreateSubKey(PowerKey).SetValue(Wlan, 0);
            try
            {
                Assert.True(new MyWifi().WIFI_PowerOff());
                Assert.Equal(DevicePowerState.Off, Power());
                Assert.True(new MyWifi().WIFI_PowerOn());
                Assert.Equal(DevicePowerState.FullOn, Power());
            }
            finally
            {
                Registry.LocalMachine.CreateSubKey(PowerKey).DeleteValue(Wlan);
            }
            // With no entry, both calls report failure.
            Assert.False(new MyWifi().WIFI_PowerOn());
            Assert.False(new MyWifi().WIFI_PowerOff());
        }

        [Fact]
        public void WifiDisableNotity_SetsOptionsToZero()
        {
            string key = @"HKEY_CURRENT_USER\ControlPanel\Notifications\{DDBD3B44-80B0-4b24-9DC4-839FEA6E559E}";
            // Options starts at 9, so reading 0 afterwards proves the call wrote it; 9 is also the
            // fallback if the value were missing.
            Registry.SetValue(key, "Options", 9, RegistryValueKind.DWord);
            Assert.True(new MyWifi().WIFI_DisableNotity());
            Assert.Equal(0, Registry.GetValue(key, "Options", 9));
        }

        [Fact]
        public void WifiConnectAP_BothFormsConnectAndTheNetworksAreNearby()
        {
            string error;
            // The AccessPoint overload and the SSID-with-key overload both connect, the second
            // leaving an empty error string.
            Assert.True(new MyWifi().ConnectAP(new AccessPoint("dock-ap")));
            Assert.True(new MyWifi().ConnectAP("yard-ap", "secret", AuthenticationMode.WPA2PSK, WEPStatus.AESEnabled, out error));
            Assert.Equal("", error);
            // Assert.Subset passes when both names are among the nearby networks, whatever else is
            // nearby.
            Assert.Subset(new MyWifi().NearAccessPoints.Select(ap => ap.Name).ToHashSet(), new[] { "dock-ap", "yard-ap" }.ToHashSet());
        }
    }
}
