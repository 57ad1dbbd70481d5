/*
 * Checks that a key SerialKey.Generate makes under a password validates under that password in
 * either letter case. The same key is refused under another password, with any single symbol
 * changed, with its dashes replaced, or with its first character cut off.
 */
using System.Text;
using Serial;
using Xunit;

public class SerialKeyTests
{
    static readonly byte[] TestPassword = Encoding.Unicode.GetBytes("a test password");

    [Fact]
    public void GeneratedKeyValidatesOnlyUnchangedAndUnderItsPassword()
    {
        string key = SerialKey.Generate(TestPassword);

        // Five groups of five capital letters or digits, joined by dashes.
        Assert.Matches("^[A-Z0-9]{5}(-[A-Z0-9]{5}){4}$", key);
        Assert.True(SerialKey.Validate(key, TestPassword));
        Assert.True(SerialKey.Validate(key.ToLower(), TestPassword));
        Assert.False(SerialKey.Validate(key, Encoding.Unicode.GetBytes("another password")));

        // One symbol changed, at each place in turn, is refused.
        const string charset = "ABCDEFGHJKLMNPQRSTUVWXYZ13456789";
        for (int i = 0; i < key.Length; i++)
        {
            if (key[i] == '-')
            {
                continue;
            }
            // Steps to the next symbol in the charset and wraps at its 32 entries, so 'Z' (index
            // 23) becomes '1' and '9' becomes 'A'; a symbol not in the charset gives index 0, 'A'.
            char other = charset[(charset.IndexOf(key[i]) + 1) % charset.Length];
            string changed = key.Substring(0, i) + other + key.Substring(i + 1);
            Assert.False(SerialKey.Validate(changed, TestPassword), "changed at " + i);
        }
        Assert.False(SerialKey.Validate(key.Replace('-', 'A'), TestPassword));
        Assert.False(SerialKey.Validate(key.Substring(1), TestPassword));
    }
}
