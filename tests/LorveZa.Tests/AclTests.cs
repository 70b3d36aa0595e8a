/*
 * Checks that an AccessHolder matches a user only when it holds that same user, and that an
 * AclInheritedEntry reports its source entry's right and holder live. A copy taken when Entry is
 * assigned would not pass.
 */
using lorveZa.Model.Acl;
using Xunit;

namespace LorveZa.Tests
{
    public class AclTests
    {
        [Fact]
        public void OnlyUserHolderOfThatUserMatches()
        {
            var user = new ApplicationUser();
            var other = new ApplicationUser();
            var userHolder = new AccessHolder { User = user };
            var domainHolder = new AccessHolder { Domain = "example.com" };

            Assert.True(userHolder.IsForUser(user));
            Assert.False(userHolder.IsForUser(other));
            Assert.False(domainHolder.IsForUser(user));
        }

        [Fact]
        public void InheritedEntryFollowsItsSourceEntry()
        {
            var inherited = new AclInheritedEntry();
            Assert.Equal(UserRight.None, inherited.UserRight);
            Assert.Null(inherited.AccessHolder);

            var source = new AclEntry { AccessHolder = new AccessHolder(), UserRight = UserRight.Read };
            inherited.Entry = source;
            // Changed only after Entry is assigned; the assert below expects the inherited entry
            // to see the new flags.
            source.UserRight = UserRight.Read | UserRight.Write;

            Assert.Equal(UserRight.Read | UserRight.Write, inherited.UserRight);
            Assert.Same(source.AccessHolder, inherited.AccessHolder);
        }
    }
}
