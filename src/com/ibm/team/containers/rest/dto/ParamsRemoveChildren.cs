/*
 * Arguments for removing children from a parent item, with child ids, types and namespaces in
 * separate arrays.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.containers.rest.dto
{
    public class ParamsRemoveChildren : IParameterWrapper
    {
	    public string parentItemId;
	    public string[] childrenItemIds;
	    public string[] childrenItemTypes;
	    public string[] childrenItemNamespaces;
	    public int flags;
    }
}
