using System.Collections.Generic;
using System.Reflection;
using com.ibm.team.scm.ui.usercontrols;
using Xunit;

namespace Client.Tests
{
    public partial class WorkItemScmClientTests
    {
        /// <summary>
        /// The embedded web control (EmbeddedWebUIControl) asks the repository's identity endpoint
        /// which authorization server it uses (the lookup SetBrowserUrl runs for a repository
        /// logged in by OIDC) and lets the browser navigate there.
        /// </summary>
        [Fact]
        public void TheEmbeddedWebControlAllowsTheAuthorizationServerTheIdentityEndpointNames()
        {
            using (EmbeddedWebUIControl control = new EmbeddedWebUIControl())
            {
                typeof(EmbeddedWebUIControl).GetProperty("RepositoryURL").SetValue(control, server.RepositoryUri);
                MethodInfo determine = typeof(EmbeddedWebUIControl).GetMethod("determineAuthURLS", BindingFlags.NonPublic | BindingFlags.Instance);

                Assert.Empty((List<string>)determine.Invoke(control, new object[] { server.RepositoryUri + "web", null }));

                server.JsaAuthorizationUrl = "https://auth.example/oidc/endpoint/jazzop";
                Assert.Equal(new[]
                {
                    "https://auth.example/oidc", server.RepositoryUri + "jsa",
                    server.RepositoryUri + "service/com.ibm.team.repository.service.internal.oidc.IOidcUiInterceptService", "https://auth.example/jazzop",
                }, (List<string>)determine.Invoke(control, new object[] { server.RepositoryUri + "web", null }));
            }
            Assert.Contains(server.Requests, r => r.HttpMethod == "HEAD" && r.Path == "authenticated/identity");
        }
    }
}
