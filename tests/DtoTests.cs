using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using com.ibm.team.repository.dtos;
using Xunit;

public class DtoTests
{
    static Envelope Read(string json)
    {
        using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            return (Envelope)new DataContractJsonSerializer(typeof(Envelope)).ReadObject(ms);
    }

    [Fact]
    public void ReplyResolvesDtoTypesFromTypeHints()
    {
        var env = Read("{\"body\":{\"response\":{\"returnValue\":{\"__type\":\"ComplexDataArg:com.ibm.team.repository.dtos\",\"value\":" +
            "{\"__type\":\"Component:com.ibm.team.scm\",\"itemId\":\"_c1\",\"name\":\"Comp\",\"initialBaseline\":{\"__type\":\"BaselineHandle:com.ibm.team.scm\",\"itemId\":\"_b1\"}}}}}}");
        var comp = Assert.IsType<com.ibm.team.scm.Component>(((ComplexDataArg)env.Body.Response.ReturnValue).Value);
        Assert.Equal("_c1", comp.ItemId);
        Assert.Equal("_b1", comp.InitialBaseline.ItemId);
    }
}
