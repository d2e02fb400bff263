/*
 * Arguments naming the container to rename, its new name, and flags.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.containers.rest.dto
{
    public class ParamsRenameContainer : IParameterWrapper
    {
	    public string containerItemId;
	    public string name;
	    public int flags;
    }
}
