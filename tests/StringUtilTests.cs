/*
 * Checks that Crypt changes its input and Decrypt restores it, and that ByteToHexWithoutSpace
 * writes each byte as two hex digits with no separator.
 */
using PCActivationUtil;
using Xunit;

namespace PCComm.Tests
{
    public class StringUtilTests
    {
        [Fact]
        public void CryptHidesTextAndDecryptBringsItBack()
        {
            string encrypted = StringUtil.Crypt("002300050007000900030001");

            Assert.NotEqual("002300050007000900030001", encrypted);
            Assert.Equal("002300050007000900030001", StringUtil.Decrypt(encrypted));
        }

        [Fact]
        public void ByteToHexWithoutSpaceGivesTwoDigitsAByte()
        {
            // For example, 0x0F gives "0F", not "F".
            Assert.Equal("000FA0FF", StringUtil.ByteToHexWithoutSpace(new byte[] { 0x00, 0x0F, 0xA0, 0xFF }));
        }
    }
}
