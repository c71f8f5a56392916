/*
 * Reads the hardware device identifier through a kernel I/O control call and turns it into hex
 * text. GetDeviceID retries the call with a larger buffer until it succeeds, then writes the ID
 * and preset ID bytes as hex separated by hyphens. IDEncode takes 32 hex digits of that text, XORs
 * each 16-digit half with a fixed hex key, and regroups the result into blocks of four. The four
 * public variants each call IDEncode again and trim or strip its output.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace yStock
{
       class DeviceID
    {
        private static int METHOD_BUFFERED = 0;
        private static int FILE_ANY_ACCESS = 0;
        private static int FILE_DEVICE_HAL = 0x0000101;
        /// <summary>
        /// Packs device type, access, function and method into one control code: (0x101 &lt;&lt;
        /// 16) | (21 &lt;&lt; 2) gives 0x01010054.
        /// </summary>
        private static int IOCTL_HAL_GET_DEVICEID = ((FILE_DEVICE_HAL) << 16) |
                                                    ((FILE_ANY_ACCESS) << 14) |
                                                    ((21) << 2) |
                                                    (METHOD_BUFFERED);

        /// <summary>
        /// Returns false on failure; SetLastError lets Marshal.GetLastWin32Error read the cause
        /// afterwards.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern bool KernelIoControl(
            int dwIoControlCode,
            IntPtr lpInBuf,
            int nInBufSize,
            [Out] byte[] lpOutBuf,
            int nOutBufSize,
            ref Int32 lpBytesReturned);

        // Win32 error codes defined in winerror.h
        private const int ERROR_NOT_SUPPORTED = 50;
        private const int ERROR_INSUFFICIENT_BUFFER = 122;

        public static string GetDeviceID()
        {
            // 20 bytes is the header read below: the size field plus four Int32 offset and size
            // fields at bytes 4, 8, 12 and 16.
            byte[] outbuff = new byte[20];
            Int32 bytesReturned;
            bool bOutputSuccess = false;
            int nOutBufSize = outbuff.Length;

            // The buffer's first four bytes carry its own size into the call.
            BitConverter.GetBytes(nOutBufSize).CopyTo(outbuff, 0);
            bytesReturned = 0;

            // Repeats only after ERROR_INSUFFICIENT_BUFFER; every other failure throws, so the
            // loop ends on success or an exception.
            while (!bOutputSuccess)
            {
                // KernelIoControl accepts NULLs for pointers.
                if (KernelIoControl(
                    IOCTL_HAL_GET_DEVICEID,
                    IntPtr.Zero, 0,
                    outbuff, nOutBufSize,
                    ref bytesReturned))
                {
                    // Successful call
                    bOutputSuccess = true;
                }
                else
                {
                    // Extract Win32 error code
                    int error = Marshal.GetLastWin32Error();

                    switch (error)
                    {
                        case ERROR_NOT_SUPPORTED:
                            throw new NotSupportedException(
                                "IOCTL_HAL_GET_DEVICEID is not supported on this device",
                                new Win32Exception(error));

                        case ERROR_INSUFFICIENT_BUFFER:
                            // The required size is returned in the first 4 bytes
                            nOutBufSize = BitConverter.ToInt32(outbuff, 0);

                            // Reset outbuffer to the new buffer size
                            outbuff = new byte[nOutBufSize];

                            // Write the new buffer size into the outbuffer
                            BitConverter.GetBytes(nOutBufSize).
                            CopyTo(outbuff, 0);

                            break;

                        default:
                            throw new Win32Exception(error,
                                                     "Unexpected error");
                    }
                }
            }

            // The Device ID is a binary structure, requiring
            // further processing to extract a Unicode string.

            Int32 deviceIDOffset = BitConverter.ToInt32(outbuff, 4);

            // Offsets count from the start of outbuff, so both ranges must lie inside the returned
            // buffer.
            Int32 deviceIDSize = BitConverter.ToInt32(outbuff, 8);

            Int32 presetIDOffset = BitConverter.ToInt32(outbuff, 12);

            Int32 presetIDSize = BitConverter.ToInt32(outbuff, 16);

            // Build the strings and return them
            StringBuilder deviceID
                = new StringBuilder();

            // Prints each byte as two uppercase hex digits, with a hyphen before every second byte
            // except the first: bytes AB CD EF give "ABCD-EF".
            for (int i = deviceIDOffset;
                   i < (deviceIDOffset + deviceIDSize); i++)
            {
                if ((i - deviceIDOffset) % 2 == 0 && i != deviceIDOffset)
                    deviceID.Append( "-" );
                deviceID.Append(String.Format("{0:X2}", outbuff[i]));
            }

            for (int i = presetIDOffset;
                   i < (presetIDOffset + presetIDSize); i++)
            {
                // Here the hyphen also goes before the first byte, so it separates the two parts:
                // preset bytes 01 02 append "-0102", giving "ABCD-EF-0102".
                if ((i - presetIDOffset) % 2 == 0) deviceID.Append("-");
                deviceID.Append(String.Format("{0:X2}", outbuff[i]));
            }

            return deviceID.ToString();
        }

        /// <summary>
        /// DeviceID에 대한 Encode 함수.
        /// </summary>

        private static string IDEncode()
        {
            // Needs at least 32 hex digits after the hyphens are removed, or Substring throws
            // ArgumentOutOfRangeException.
            string xDeviceID = GetDeviceID().Replace("-", null);

            string UDID_key_1 = "1234567890987654";
            string UDID_key_2 = "0987654321234567";

            // When the first 32 digits match this constant, the last 32 digits are used instead of
            // the first 32.
            if (xDeviceID.Substring(0, 32) == "50006F0063006B006500740050004300")
                xDeviceID = xDeviceID.Substring(xDeviceID.Length - 32, 32);

            // Each 16-digit half fits an Int64 exactly; Convert reads base-16 input as two's
            // complement, so a leading digit of 8 or above gives a negative value.
            long lxDeviceID_1 = Convert.ToInt64(xDeviceID.Substring(0, 16), 16);

            long lUDID_key_1 = Convert.ToInt64(UDID_key_1, 16);

            long lxDeviceID_2 = Convert.ToInt64(xDeviceID.Substring(16, 16), 16);

            long lUDID_key_2 = Convert.ToInt64(UDID_key_2, 16);

            // Convert.ToString in base 16 writes lowercase digits and drops leading zeros, so a
            // half can come out shorter than 16 digits.
            string xUDID_hex_1 = Convert.ToString(lxDeviceID_1 ^ lUDID_key_1, 16);

            string xUDID_hex_2 = Convert.ToString(lxDeviceID_2 ^ lUDID_key_2, 16);

            // Matching leading digits XOR to zero nibbles, which ToString dropped; one "0" is
            // prepended for each match up to the first difference. If the first three digits equal
            // the key's, three zeros are added.
            for (int i = 0; i < 16; i++)
            {
                if (xDeviceID.Substring(i, 1).Equals(UDID_key_1.Substring(i, 1)))
                {
                    xUDID_hex_1 = "0" + xUDID_hex_1;
                }
                else
                {

                    break;

                }

            }

            for (int i = 0; i < 16; i++)
            {
                if (xDeviceID.Substring(i + 16, 1).Equals(UDID_key_2.Substring(i, 1)))
                {
                    xUDID_hex_2 = "0" + xUDID_hex_2;
                }
                else
                {

                    break;

                }

            }

            string total_UDID = xUDID_hex_1 + xUDID_hex_2;

            StringBuilder formattingUDID = new StringBuilder(total_UDID);

            string resultUDID = null;

            // Each insert shifts the later text, so indexes 4, 9, 14 … 34 place a hyphen after
            // every four characters; 32 digits become eight groups and 39 characters.
            for (int i = 1; i < 8; i++)
            {
            
                int inputHiphenPoint = i * 5 -1;

                resultUDID = formattingUDID.Insert(inputHiphenPoint, "-").ToString();
                
            }

            return resultUDID;

        }

        /// <summary>
        /// Encoded된 ID를 16진법 1/3축약
        /// </summary>
        public static string GetDeviceID16()
        {

            // The first 16 encoded digits, that is the first four groups, without hyphens.
            return IDEncode().Replace("-", null).Substring(0, 16);

        }

        /// <summary>
        /// Encoded된 ID를 16진법 1/3축약, 하이픈 추가
        /// </summary>
        public static string GetDeviceID_16()
        {

            // 19 characters are the first four groups and the three hyphens between them.
            return IDEncode().Substring(0, 19);

        }

        public static string GetDeviceID32()
        {

            // All 32 encoded digits without hyphens; GetDeviceID_32 returns the same digits with
            // them.
            return IDEncode().Replace("-", null);

        }

        public static string GetDeviceID_32()
        {

            return IDEncode();

        }

    }
}
