using System;
using Obdabex.WinApp.Common;
using Xunit;

public class SecurityTests
{
    [Theory]
    [InlineData("ab", 43)]
    [InlineData("abcde", 42)]
    [InlineData("abcdefghij12345", 43)]
    public void Password_RoundTrip(string password, int length)
    {
        string cipher = Security.encrypt(password);
        Assert.Equal(length, cipher.Length);
        Assert.Equal(password, Security.Explain(cipher));
    }

    [Theory]
    [InlineData("abcdefghij12345678901", true)]
    [InlineData("abcdef", false)]
    [InlineData("xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx", false)]
    public void Password_TooLongOrMalformed_Throws(string text, bool encrypting)
    {
        Assert.ThrowsAny<Exception>(() => encrypting ? Security.encrypt(text) : Security.Explain(text));
    }

    [Fact]
    public void HaveRight_ReadsProcessors()
    {
        string info;
        Assert.True(Security.HaveRight(out info));
        Assert.Matches("^制造商:[^型]+型号:.*序列号:", info);
    }
}
