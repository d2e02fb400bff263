/*
 * Checks how replies become DTOs. RegExDeserializer reads a reply's body.response.returnValue and
 * picks each object's type from its _eQualifiedClassName hint, either for a single value or for an
 * array of values. The last test logs in to a RepositoryServer, calls the modeled IScmRestService
 * proxy, and checks both the request the registered service received and the DTO built from its
 * answer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.service.jsondeserializer;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.scm;
using com.ibm.team.scm.dto;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.service.rest;
using Stubs;
using Xunit;

public class DtoTests
{
    /// <summary>
    /// Wraps a return value in the body/response envelope that the deserializer reads.
    /// </summary>
    static string Reply(string returnValue) =>
        "{\"body\":{\"response\":{\"returnValue\":" + returnValue + "}}}";

    [Fact]
    public void ReplyBecomesTheDtoNamedByItsTypeHints()
    {
        // The outer ComplexDataArg holds the component under "value". The nested initialBaseline
        // has its own hint, which makes it a BaselineHandle.
        var json = Reply("{\"_eQualifiedClassName\":\"com.ibm.team.repository.dtos:ComplexDataArg\",\"value\":" +
            "{\"_eQualifiedClassName\":\"com.ibm.team.scm:Component\",\"itemId\":\"_c1\",\"name\":\"Comp\"," +
            "\"com.ibm.team.repository.typeName\":\"com.ibm.team.scm.Component\"," +
            "\"initialBaseline\":{\"_eQualifiedClassName\":\"com.ibm.team.scm:BaselineHandle\",\"itemId\":\"_b1\"}}}");
        var comp = Assert.IsType<Component>(RegExDeserializer.DeserializeToDTO(typeof(Component), json));
        Assert.Equal("Comp", comp.Name);
        // The com.ibm.team.repository.typeName key ends up in TypeName.
        Assert.Equal("com.ibm.team.scm.Component", comp.TypeName);
        Assert.Equal("_b1", Assert.IsType<BaselineHandle>(comp.InitialBaseline).ItemId);
    }

    [Fact]
    public void ArrayReplyBecomesAnArrayOfTheExpectedElementType()
    {
        // ComplexArrayDataArg holds its elements under "values"; each element keeps its own type
        // hint.
        var json = Reply("{\"_eQualifiedClassName\":\"com.ibm.team.repository.dtos:ComplexArrayDataArg\",\"values\":[" +
            "{\"_eQualifiedClassName\":\"com.ibm.team.scm.dto:WorkspaceLocks\",\"workspace\":{\"_eQualifiedClassName\":\"com.ibm.team.scm:WorkspaceHandle\",\"itemId\":\"_w1\"}}]}");
        var locks = Assert.IsType<WorkspaceLocks[]>(RegExDeserializer.DeserializeToDTO(typeof(WorkspaceLocks[]), json));
        Assert.Equal("_w1", Assert.Single(locks).Workspace.ItemId);
    }

    [Fact]
    public void ScmServiceFetchesTheWorkspacesOfAnOwner()
    {
        using (var server = new RepositoryServer())
        {
            server.AddUser("bob", "pw");
            // Captures the incoming call so that its method and parameters can be checked after
            // the proxy returns.
            ServiceCall received = null;
            server.RegisterService("com.ibm.team.scm.common.internal.rest.IScmRestService", "Workspaces", call =>
            {
                received = call;
                // Typed adds the package and class hint that tells the client which DTO to build.
                return ServiceAnswer.Value(new JsonObject().Typed("com.ibm.team.scm.rest.dto", "WorkspaceListDTO")
                    .Add("items", new List<object> { new JsonObject().Typed("com.ibm.team.scm.rest.dto", "WorkspaceListItemDTO")
                        .Add("workspace", new JsonObject().Typed("com.ibm.team.scm", "Workspace").Add("itemId", "_w1").Add("name", "Bob's work")) }));
            });
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo
                { RepositoryURI = server.RepositoryUri, Name = "dto", LoginDisplayName = "bob", Password = "pw", ConnectionTimeout = 30 });
            // The proxy below is taken for this repository connection, which is why login comes
            // first.
            repository.Login(null);
            IScmRestService scm = RepositoryRestServiceProxy.DefaultInstance
                .GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IScmRestService>();

            // ownerItemId is expected to arrive at the service as a parameter of a GET.
            WorkspaceListDTO list = scm.getWorkspaces(new com.ibm.team.scm.service.rest.ParmsGetWorkspaces { ownerItemId = "_bob" }, null);

            Assert.Equal("GET", received.HttpMethod);
            Assert.Equal("_bob", received.Parameters["ownerItemId"]);
            // The list holds one item whose workspace carries the id and name the service answered
            // with.
            Workspace workspace = Assert.Single(list.Items).Workspace;
            Assert.Equal("_w1", workspace.ItemId);
            Assert.Equal("Bob's work", workspace.Name);
        }
    }
}
