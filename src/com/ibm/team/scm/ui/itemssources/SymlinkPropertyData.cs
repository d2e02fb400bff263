/*
 * Holds a symlink's type, copied from a SymlinkPropertiesDTO when one is given; a null DTO or the
 * parameterless constructor leaves Type null, and only code in the same assembly can change it.
 */
using com.ibm.team.filesystem.client.rest;

using System;

using com.ibm.team.foundation.core.io;

namespace com.ibm.team.scm.ui.itemssources
{
    public class SymlinkPropertyData
    {
        public string Type {get; internal set;}
        public SymlinkPropertyData(com.ibm.team.filesystem.rest.client.resource.SymlinkPropertiesDTO dto)
        {
            SetDefaults();
            if(dto == null)
            {
                return;
            }
            Type = dto.Type;
        }
        public SymlinkPropertyData()
        {
            SetDefaults();
        }
        private void SetDefaults()
        {
            Type = null;
        }
    }
}
