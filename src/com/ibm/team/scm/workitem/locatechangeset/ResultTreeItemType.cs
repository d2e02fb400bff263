/*
 * Lists ten kinds of item for a result tree: streams, workspaces, components, baseline sets,
 * baselines, change sets, three kinds of folder, and work items.
 */
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using System.Windows;
using com.ibm.team.scm.workitem.operations;
using System.Windows.Threading;
using com.ibm.team.filesystem.ui;
using System.Windows.Controls;
using com.ibm.team.foundation.core;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.workitem.ui.utils;

namespace com.ibm.team.scm.workitem.locatechangeset
{
    public enum ResultTreeItemType { STREAM, WORKSPACE, COMPONENT, BASELINE_SET, BASELINE, CHANGESET, INCLUDED_FOLDER, EXCLUDED_FOLDER, FOLDER, WORKITEM };
}
