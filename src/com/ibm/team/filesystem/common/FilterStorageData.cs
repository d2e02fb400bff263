/*
 * Stores a sandbox name together with either component ids or a predefined filter number.
 */
using System;

namespace com.ibm.team.filesystem.common
{
    public class FilterStorageData
    {
        public String Sandbox { get; set; }
        public String[] ComponentItemIds { get; set; }
        public int PreDefinedFilter { get; set; }

        public FilterStorageData(String sandbox, String[] components, int filter)
        {
            Sandbox = sandbox;
            // Component ids take precedence: with an empty array and filter 3, ComponentItemIds
            // stays null and PreDefinedFilter becomes 3.
            if (components != null && components.Length > 0)
                ComponentItemIds = components;
            else if (filter != 0)
                PreDefinedFilter = filter;
        }
    }
}
