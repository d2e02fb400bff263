using System;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The remembered connections restored from repository.prefs when one of them can't be read.
    /// </summary>
    public partial class RepositoryTests
    {
        [Fact]
        public void AConnectionWhosePasswordCantBeDecryptedIsSkippedAndTheOthersAreRestoredAndLogIn()
        {
            Connect("alice", "s3cret");
            string other = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo
            {
                RepositoryURI = "https://127.0.0.1:1/other/", Name = "other", LoginDisplayName = "bob", Password = "pw", SavePassword = true, ConnectionTimeout = 30,
            }).ConnectionInfo.RepositoryURI;
            // The other's stored password damaged (as one written under another user or machine
            // reads here): the first block's last byte, its padding, decrypts to 17.
            UserPreferences prefs = UserPreferences.ReloadCurrentPreferences("repository.prefs");
            UserPreference stored = prefs.GetPreferences("repository", other);
            byte[] value = Convert.FromBase64String(stored.Get("password"));
            value[15] ^= 0x0E ^ 0x11;
            stored.Put("password", Convert.ToBase64String(value));
            prefs.UpdatePreference(stored);
            prefs.Save();

            TeamRepositoryClient restored = new TeamRepositoryClient("repository.prefs");

            Assert.Null(restored.GetTeamRepository(other));
            ITeamRepository read = restored.GetTeamRepository(server.RepositoryUri);
            Assert.Equal("s3cret", read.ConnectionInfo.Password);
            read.Login(null);
            Assert.Equal(TeamRepositoryState.STATE_LOGGED_IN, read.State);
        }
    }
}
