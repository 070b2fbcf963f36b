/*
 * Checks that activation builds a matching pair, a SecondProtection registry value and a data file
 * in the common application data BCFG folder, and that SecondActivationIsOK accepts it until
 * either part changes. Activate makes each test start from a rebuilt set.
 */
using System;
using System.IO;
using Microsoft.Win32;
using PCComm;
using PCActivationUtil;
using Xunit;

namespace PCComm.Tests
{
    public class ActivationHelperTests
    {
        private const string Key = "Software\\PCCommTests";
        private static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BCFG");

        /// <summary>
        /// Runs the caller's activation: its key exists, then a new set is created.
        /// </summary>
        private static void Activate(string fileName, bool trybBlackBox)
        {
            // Creates the key if absent and closes the handle at once.
            Registry.CurrentUser.CreateSubKey(Key).Close();
            // Removing the old file means the assertions see a newly written one; File.Delete does
            // nothing if it is absent.
            File.Delete(Path.Combine(Folder, fileName));
            ActivationHelper.CreateActivationSetAfterActivation(Key, trybBlackBox);
        }

        private static void SetValue(string value)
        {
            using (RegistryKey reg = Registry.CurrentUser.OpenSubKey(Key, true))
                reg.SetValue("SecondProtection", value);
        }

        [Theory]
        [InlineData("HAEScfg.data", false)]
        [InlineData("HAESBBcfg.data", true)]
        public void CreatedSetPassesCheck(string fileName, bool trybBlackBox)
        {
            Activate(fileName, trybBlackBox);

            Assert.True(File.Exists(Path.Combine(Folder, "Info.txt")));
            // The data file must hold exactly 2048 characters.
            Assert.Equal(2048, File.ReadAllText(Path.Combine(Folder, fileName)).Length);
            Assert.True(ActivationHelper.SecondActivationIsOK(Key));
        }

        [Fact]
        public void CheckFailsWhenValueOrFileDoNotMatch()
        {
            Activate("HAEScfg.data", false);
            SetValue("");
            Assert.False(ActivationHelper.SecondActivationIsOK(Key));

            // A crypted value that does not match the set must also fail, not only an empty one.
            SetValue(StringUtil.Crypt("000100010001000000000000"));
            Assert.False(ActivationHelper.SecondActivationIsOK(Key));

            // Rebuilds a matching set so that only the deleted file causes the next failure.
            Activate("HAEScfg.data", false);
            File.Delete(Path.Combine(Folder, "HAEScfg.data"));
            Assert.False(ActivationHelper.SecondActivationIsOK(Key));
        }
    }
}
