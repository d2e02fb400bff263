using System;

namespace com.ibm.team.foundation.core.exception
{
    /// <summary>
    /// One titled section of extra information attached to an exception (shown under its title
    /// in error details).
    /// </summary>
    public class ExceptionDetail
    {
        public ExceptionDetail(String title, String description)
        {
            Title = title;
            Description = description;
        }

        public String Title { get; private set; }

        public String Description { get; private set; }

        public override String ToString()
        {
            return Title + Environment.NewLine + Description;
        }
    }
}
