/*
 * Records one process area that a visibility can be scoped to, as a name, an item id and whether
 * it is a project area, built from a team area, a project area or raw values.
 */
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.resources;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.scm.common
{
    public class VisibilityProcessArea
    {
        public string Name { get; set; }
        public string ItemId { get; set; }
        public bool IsProjectArea { get; set; }

        public VisibilityProcessArea(TeamAreaWorkingCopy teamArea)
        {
            this.Name = teamArea.Name;
            this.ItemId = teamArea.ItemId;
            this.IsProjectArea = false;
        }

        public VisibilityProcessArea(ProjectAreaWorkingCopy projectArea)
        {
            // Name and ItemId both come from the project area's DTO, which must be non-null.
            ProcessAreaDTO projArea = projectArea.DTO;
            this.Name = projArea.Name;
            this.ItemId = projectArea.DTO.ItemId;
            this.IsProjectArea = true;
        }

        public VisibilityProcessArea(string itemId, string name, bool isProjectArea) 
        {
            this.Name = name;
            this.ItemId = itemId;
            this.IsProjectArea = isProjectArea;
        }        
    }
}
