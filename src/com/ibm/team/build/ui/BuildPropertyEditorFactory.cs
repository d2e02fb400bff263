/*
 * Chooses the editor for a build property through one shared factory instance: enum properties get
 * the enum editor, all others the general one. A comparator in the same file orders build result
 * view objects by start time.
 */
using System.Windows;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.repository.common;

namespace com.ibm.team.build.ui
{
    public class BuildPropertyEditorFactory
    {
        private static BuildPropertyEditorFactory instance;

        public  static BuildPropertyEditorFactory Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Runs once before first access, so Instance never returns null.
        /// </summary>
        static BuildPropertyEditorFactory()
        {
            instance = new BuildPropertyEditorFactory();
        }

        public  BuildPropertyEditor GetBuildPropertyEditor(DependencyObject parent, ITeamRepository repository, BuildPropertyData bpData)
        {
            if (BuildPropertyData.IsEnumBuildProperty(bpData))
            {
                return new EditEnumBuildProperty(parent, repository, bpData);
            }
            return new EditBuildProperty(parent, repository, bpData);
        }
    }
}

namespace com.ibm.team.build.ui
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.build.data;

    /// <summary>
    /// Sorting with this comparator gives ascending start order, earliest first.
    /// </summary>
    internal class BuildResultViewObjComparator : IComparer<BuildResultViewObject>
    {

        public int Compare(BuildResultViewObject x, BuildResultViewObject y)
        {
            try
            {
                if (x.StartTime == y.StartTime)
                {
                    return 0;
                }
                else if (x.StartTime > y.StartTime)
                {
                    // Example: x starting after y yields 1, an earlier x yields -1.
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception e)
            {
                // Any exception thrown while comparing is logged as a warning and the pair is
                // treated as equal, so a sort keeps going.
                RTCTrace.Msg(TraceLevel.Warning, e);
                return 0;
            }
        }
    }
}
