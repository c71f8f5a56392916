/*
 * Controls the device's Wi-Fi through Windows CE power calls in coredll.dll and the OpenNETCF
 * wireless zero config interface. Power on and off look up the radio's power device name, from
 * registry power state value names that contain a fixed GUID, and cache it. The adapter is found
 * once, in the constructor, and is then used to list nearby access points and to add and join
 * preferred networks. Most failures are caught and reported as null, false or an error string.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using OpenNETCF.Net.NetworkInformation;

namespace yStock
{
    public class MyWifi
    {
        [DllImport("coredll.dll", EntryPoint = "GetDevicePower")]
        private static extern int GetDevicePower(string pvDevice, int Flags, ref DevicePowerState state);

        [DllImport("coredll.dll", EntryPoint = "SetDevicePower", SetLastError = true)]
        private static extern int SetDevicePower(string pvDevice, int dwDeviceFlags, DevicePowerState DeviceState);

        [DllImport("coredll.dll", EntryPoint = "DevicePowerNotify")]
        private static extern int DevicePowerNotify(string device, DevicePowerState state, int flags);

        /// <summary>
        /// Cached power device name; empty until a lookup succeeds, and looked up again on each
        /// power call while still empty.
        /// </summary>
        string mstrWIFIPowerName;
        private WirelessZeroConfigNetworkInterface mWzc;
        AccessPoint mAp_Connected;

        public MyWifi()
        {
            // If no wireless interface is found, mWzc stays null and the access point methods
            // return null or false.
            mWzc = GetAdapter();
        }

        public AccessPointCollection NearAccessPoints
        {
            get { return GetNearAccessPoints(); }
        }

        public WirelessZeroConfigNetworkInterface Adapter
        {
            get { return mWzc; }
        }

        private string GetWIFIPowerName()
        {
            const string strGUID = "{98C5250D-C29A-4985-AE5F-AFE5367E5006}";
            const string strPath = @"System\CurrentControlSet\Control\POWER\State";
            string strWIFIPowerName = null;
            RegistryKey rk = null;
            try
            {
                rk = Registry.LocalMachine.OpenSubKey(strPath);
                // If the key is missing, rk is null, this call throws, and the catch leaves the
                // result null.
                string[] strs = rk.GetValueNames();
                foreach (string str in strs)
                {
                    // The first value name containing the GUID is taken.
                    if (str.IndexOf(strGUID) >= 0)
                    {
                        strWIFIPowerName = str;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (rk != null) rk.Close();
            }
            return strWIFIPowerName;
        }

        /// <summary>
        /// 打开wifi电源
        /// </summary>
        /// <returns></returns>
        public bool WIFI_PowerOn()
        {
            bool bRet = false;
            if (String.IsNullOrEmpty(mstrWIFIPowerName))
            {
                mstrWIFIPowerName = GetWIFIPowerName();
            }
            if (!String.IsNullOrEmpty(mstrWIFIPowerName))
            {
                // True depends only on a name being found; the return values of the two power
                // calls are not read.
                DevicePowerNotify(mstrWIFIPowerName, DevicePowerState.FullOn, 1);
                SetDevicePower(mstrWIFIPowerName, 1, DevicePowerState.FullOn);
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// 关闭wifi电源
        /// </summary>
        /// <returns></returns>
        public bool WIFI_PowerOff()
        {
            bool bRet = false;
            if (String.IsNullOrEmpty(mstrWIFIPowerName))
            {
                mstrWIFIPowerName = GetWIFIPowerName();
            }
            if (!String.IsNullOrEmpty(mstrWIFIPowerName))
            {
                DevicePowerNotify(mstrWIFIPowerName, DevicePowerState.Off, 1);
                SetDevicePower(mstrWIFIPowerName, 1, DevicePowerState.Off);
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// 如果wifi开启时一直出现气泡信息，则关闭
        /// </summary>
        /// <returns></returns>
        public bool WIFI_DisableNotity()
        {
            bool bRet = true;
            string strPath = @"HKEY_CURRENT_USER\ControlPanel\Notifications\{DDBD3B44-80B0-4b24-9DC4-839FEA6E559E}";
            try
            {
                // Registry.GetValue yields 0x9 when Options is absent and null when the key is
                // absent, in which case ToString throws and false is returned; only a value other
                // than 0 is rewritten as DWORD 0.
                String str = Registry.GetValue(strPath, "Options", 0x9).ToString();
                if (str != "0")
                    Registry.SetValue(strPath, "Options", 0, RegistryValueKind.DWord);

            }
            catch (Exception ex)
            {
                bRet = false;
            }
            return bRet;
        }

        private AccessPointCollection GetNearAccessPoints()
        {
            AccessPointCollection aps = null;
            try
            {
                // Each listing clears mAp_Connected; the result is null without an adapter or on
                // error.
                mAp_Connected = null;
                if (mWzc != null)
                {
                    aps = mWzc.NearbyAccessPoints;
                }
            }
            catch (Exception ex)
            {
            }
            return aps;
        }

        private WirelessZeroConfigNetworkInterface GetAdapter()
        {
            INetworkInterface[] nis;
            WirelessZeroConfigNetworkInterface wzc = null;
            try
            {
                nis = OpenNETCF.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
                if (nis != null)
                {
                    // The loop does not stop at a match, so with several wireless interfaces the
                    // last one enumerated is kept.
                    foreach (INetworkInterface ni in nis)
                    {
                        if (ni is WirelessZeroConfigNetworkInterface)
                        {
                            wzc = ni as WirelessZeroConfigNetworkInterface;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return wzc;
        }

        public bool ConnectAP(AccessPoint ap)
        {
            bool bRet = false;
            try
            {
                if (mWzc != null)
                {
                    // The access point is first added as a preferred network, then joined by name.
                    // The result is false if the adapter is missing, either step fails or an
                    // exception occurs.
                    if (mWzc.AddPreferredNetwork(ap))
                        bRet = mWzc.ConnectToPreferredNetwork(ap.Name);
                }
            }
            catch (Exception ex)
            {
            }
            return bRet;
        }

        public bool ConnectAP(string strSSID, string strPwd, AuthenticationMode am, WEPStatus weps, out string strErr)
        {
            bool bRet = false;
            // strErr stays empty on success and also when joining returns false; it is set only
            // when the adapter is missing, adding fails or an exception occurs.
            strErr = "";
            try
            {
                if (mWzc != null)
                {
                    if (mWzc.AddPreferredNetwork(strSSID, true, strPwd, 1, am, weps, (EAPParameters)null))
                        bRet = mWzc.ConnectToPreferredNetwork(strSSID);
                    else
                        strErr = "add ap err";
                }
                else
                {
                    strErr = "adapter is null";
                }
            }
            catch (Exception ex)
            {
                strErr = ex.Message;
            }

            return bRet;
        }

    }
}
