/*
 * Appends the given text to the file at the given path, creating the file if missing, and closes
 * the writer after each write.
 */
using System;
using System.IO;
using OpenNETCF.Net.NetworkInformation;

namespace yStock
{
    class MyDeal
    {
        public MyDeal()
        {
        }

        public static void SaveLog(string strFileSourcePath, String strToSave)
        {
            StreamWriter sw = new StreamWriter(strFileSourcePath, true);
            sw.Write(strToSave);
            sw.Flush();
            sw.Close();
        }
    }
}
