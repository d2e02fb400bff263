/*
 * Arguments for moving children from a source item to a target item; child ids, types and
 * namespaces are separate arrays.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.containers.rest.dto
{
    public class ParamsMoveChildren : IParameterWrapper
    {
	    public string sourceItemId;
	    public string targetItemId;
	    public string[] childrenItemIds;
	    public string[] childrenItemTypes;
	    public string[] childrenItemNamespaces;
	    public int flags;
    }
}
