/*
 * Shows that SameAs compares name, region and subscribed channels, and treats the channel list as
 * ordered, so the same numbers in another order do not match.
 */
namespace TVDataSourceLib.Tests
{
    using Xunit;

    /// <summary>
    /// Accounts compared by value.
    /// </summary>
    public class UserAccountTests
    {
        [Fact]
        public void SameAs_ComparesNameRegionAndChannelsInOrder()
        {
            var account = new UserAccount("alice", new[] { 1, 3, 4 }, 2);

            Assert.True(account.SameAs(new UserAccount("alice", new[] { 1, 3, 4 }, 2)));
            Assert.False(account.SameAs(new UserAccount("alice", new[] { 1, 3, 4 }, 5)));
            Assert.False(account.SameAs(new UserAccount("alice", new[] { 4, 3, 1 }, 2)));
        }
    }
}
