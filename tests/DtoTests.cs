using com.ibm.team.foundation.service.jsondeserializer;
using com.ibm.team.scm;
using com.ibm.team.scm.dto;
using Xunit;

public class DtoTests
{
    static string Reply(string returnValue) =>
        "{\"body\":{\"response\":{\"returnValue\":" + returnValue + "}}}";

    [Fact]
    public void ReplyBecomesTheDtoNamedByItsTypeHints()
    {
        var json = Reply("{\"_eQualifiedClassName\":\"com.ibm.team.repository.dtos:ComplexDataArg\",\"value\":" +
            "{\"_eQualifiedClassName\":\"com.ibm.team.scm:Component\",\"itemId\":\"_c1\",\"name\":\"Comp\"," +
            "\"com.ibm.team.repository.typeName\":\"com.ibm.team.scm.Component\"," +
            "\"initialBaseline\":{\"_eQualifiedClassName\":\"com.ibm.team.scm:BaselineHandle\",\"itemId\":\"_b1\"}}}");
        var comp = Assert.IsType<Component>(RegExDeserializer.DeserializeToDTO(typeof(Component), json));
        Assert.Equal("Comp", comp.Name);
        Assert.Equal("com.ibm.team.scm.Component", comp.TypeName);
        Assert.Equal("_b1", Assert.IsType<BaselineHandle>(comp.InitialBaseline).ItemId);
    }

    [Fact]
    public void ArrayReplyBecomesAnArrayOfTheExpectedElementType()
    {
        var json = Reply("{\"_eQualifiedClassName\":\"com.ibm.team.repository.dtos:ComplexArrayDataArg\",\"values\":[" +
            "{\"_eQualifiedClassName\":\"com.ibm.team.scm.dto:WorkspaceLocks\",\"workspace\":{\"_eQualifiedClassName\":\"com.ibm.team.scm:WorkspaceHandle\",\"itemId\":\"_w1\"}}]}");
        var locks = Assert.IsType<WorkspaceLocks[]>(RegExDeserializer.DeserializeToDTO(typeof(WorkspaceLocks[]), json));
        Assert.Equal("_w1", Assert.Single(locks).Workspace.ItemId);
    }
}
