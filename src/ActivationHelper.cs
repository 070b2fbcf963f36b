/*
 * Creates a hidden marker file of random hex text under the machine-wide application data folder
 * and ties it to the current user's registry through a string built from that file's creation
 * time. PrepareDataStructures sets the shared aesFilePath, so it must run before either other
 * method. CreateActivationSetAfterActivation writes the file and registry value only once.
 * SecondActivationIsOK rebuilds the creation-time string and compares it with StringUtil.Decrypt
 * of the stored value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using Microsoft.Win32;
using PCActivationUtil;

namespace PCComm
{
    public static class ActivationHelper
    {
        private static string DirectoryForKey = "BCFG";
        private static string aesFileName = "HAEScfg.data";
        private static string aesFileNameBB = "HAESBBcfg.data";
        /// <summary>
        /// Stays empty until PrepareDataStructures runs; File.Exists on an empty path returns
        /// false, so the check then reports false.
        /// </summary>
        private static string aesFilePath = "";

        public static void PrepareDataStructures(bool trybBlackBox)        
        {
            //create directory under CommonApplicationData
            if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + DirectoryForKey))
            {
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + DirectoryForKey);
            }

            string infoFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + DirectoryForKey + "\\" + "Info.txt";
            // The flag picks which of the two file names the later methods use.
            aesFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + DirectoryForKey + "\\" + (trybBlackBox ? aesFileNameBB : aesFileName);
            //create info file
            if (!File.Exists(infoFilePath))
            {
                TextWriter tw = new StreamWriter(infoFilePath);
                tw.Write("Please do not remove this system activation directory");
                tw.Close();
            }
        }

        public static void CreateActivationSetAfterActivation(string kluczRejestru, bool trybBlackBox)
        {
            PrepareDataStructures(trybBlackBox);

            // An existing file is left untouched, and so is its registry value.
            if (!File.Exists(aesFilePath))
            {
                byte[] randomBytes = new byte[1024];
                using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
                    rng.GetBytes(randomBytes);

                TextWriter tw = new StreamWriter(aesFilePath);
                tw.Write(StringUtil.ByteToHexWithoutSpace(randomBytes));
                tw.Close();

                FileAttributes attributes = File.GetAttributes(aesFilePath);

                // ORs in Hidden and System so that the attributes already set are kept.
                File.SetAttributes(aesFilePath, attributes | FileAttributes.Hidden | FileAttributes.System);

                FileInfo f = new FileInfo(aesFilePath);

                // The subkey must already exist, because OpenSubKey returns null for a missing
                // key.
                RegistryKey _reg = Registry.CurrentUser.OpenSubKey(kluczRejestru, true);
                // Each time part is padded to four digits, so hour 9, minute 5 and second 1 end
                // the 24-digit string as 000900050001.
                _reg.SetValue("SecondProtection", StringUtil.Crypt(f.CreationTime.Year.ToString("D4") + f.CreationTime.Month.ToString("D4") + f.CreationTime.Day.ToString("D4") + f.CreationTime.Hour.ToString("D4") + f.CreationTime.Minute.ToString("D4") + f.CreationTime.Second.ToString("D4")));
                _reg.Close();
            }
        }

        public static bool SecondActivationIsOK(string kluczRejestru)
        {
            if (File.Exists(aesFilePath))
            {
                FileInfo f = new FileInfo(aesFilePath);
                RegistryKey _reg = Registry.CurrentUser.OpenSubKey(kluczRejestru, false);
                string storedValue = _reg.GetValue("SecondProtection", "").ToString();
                // A missing value defaults to an empty string and fails the check.
                if (storedValue.Length == 0)
                    return false;
                string val = StringUtil.Decrypt(storedValue);

                // Recreating the file changes its creation time, so the comparison then fails.
                if (val.CompareTo(f.CreationTime.Year.ToString("D4") + f.CreationTime.Month.ToString("D4") + f.CreationTime.Day.ToString("D4") + f.CreationTime.Hour.ToString("D4") + f.CreationTime.Minute.ToString("D4") + f.CreationTime.Second.ToString("D4")) == 0)
                    return true;
            }
            else
                return false;
            return false;
        }
    }
}
