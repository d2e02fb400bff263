using System.Collections.Generic;
using System.Linq;

namespace com.ibm.team.foundation.ui.usercontrols.expander
{
    /// <summary>
    /// The sections of an expander grid in display order: by Priority, lowest first, sections of
    /// equal priority in the order they were added.
    /// </summary>
    public class SectionCollection : List<AbstractExpanderItem>
    {
        public void AddList(IEnumerable<AbstractExpanderItem> sections)
        {
            List<AbstractExpanderItem> all = this.Concat(sections).ToList();
            Clear();
            AddRange(all.OrderBy(section => section.Priority));
        }
    }
}
