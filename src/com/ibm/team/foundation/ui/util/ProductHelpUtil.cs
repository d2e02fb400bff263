/*
 * Opens product help for a chosen page and reports product build data. When a help.exe exists
 * under AssemblyUtils.HelpPath, ShowRTCHelp starts it with a JRE path, the UI language and a topic
 * path from GetHelpPage. Otherwise it opens the address from GetHelpURL in the default browser.
 * GetProductBuildID reads the first line of a build file to derive a build ID and a version. The
 * remaining properties supply tooltip text, dialog text and an info icon for help buttons.
 */
using com.ibm.team.foundation.core.utils;
 using com.ibm.team.foundation.ui.resources;
    using com.ibm.team.RTC.NET.diagnostic;
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.PerformanceData;
    using System.Globalization;
    using System.Windows.Media;
    using System.IO;
using com.ibm.team.foundation.core;
using System.Runtime.CompilerServices;

            namespace com.ibm.team.foundation.ui.util
    {
        public static class ProductHelpUtil
        {
            /// <summary>
            /// Values without their own case in GetHelpPage, such as
            /// COMPARING_CHANGESETSANDSNAPSHOTS_2, fall to the default getting-started topic.
            /// </summary>
            public enum HelpPage { MAIN_PAGE, LOG_VIEW, TAN,
                                   SEARCH, BUILD, WORKITEMS,
                                   SANDBOX_EXPLORER, PENDING_CHANGES,
                                   RFB, HISTORY, CHANGE_EXPLORER,TEAM_ADVISOR,
                                   CLIENT_SERVER_CONNECTION_ERROR,WINDOWS_EXPLORER, NONE,
                                   COMPARING_CHANGESETSANDSNAPSHOTS_2};
        
                public static void ShowRTCHelp(HelpPage page)
                {

                    // Use the local help.exe if it exists, otherwise open
                    // the help in the default browser.
                    if (!string.IsNullOrEmpty(AssemblyUtils.HelpPath) && File.Exists(Path.Combine(AssemblyUtils.HelpPath, "help.exe")))
                    {
                        try
                        {
                            // UseShellExecute is false, so the executable is started directly with
                            // these arguments and CreateNoWindow takes effect. The arguments pass
                            // the quoted JRE path, a language such as en_US, and the topic path.
                            ProcessStartInfo helpStartInfo = new ProcessStartInfo
                            {
                                WorkingDirectory = AssemblyUtils.HelpPath,
                                FileName = Path.Combine(AssemblyUtils.HelpPath, "help.exe"),
                                Arguments = String.Format("-vm \"{0}\" -nl {1} -topic {2}",AssemblyUtils.JREBinPath, GetLanguage(), GetHelpPage(page)),
                                CreateNoWindow = true,
                                UseShellExecute = false
                            };

                            // A failure to start the process is traced and not rethrown, so the
                            // caller gets no sign that help did not open. The outer catch covers
                            // failures while the start info is built.
                            try
                            {
                                new Process { StartInfo = helpStartInfo }.Start();
                            }
                            catch (Exception innerE)
                            {
                                RTCTrace.Msg(TraceLevel.Error, innerE.ToString());
                            }
                        }
                        catch (Exception e)
                        {
                            RTCTrace.Msg(TraceLevel.Error, e.ToString());
                        }
                    }
                    else
                    {
                        // Without a local help.exe, help opens in the browser; GetHelpURL decides
                        // which address each page gets.
                        BrowserUtil.OpenInDefaultBrowser(GetHelpURL(page));
                    }
                }

                public static String HelpToolTip
                {
                    get
                    {
                        return UiUtilsResources.Help_ToolTip; 
                    }
                }
                public static String OverviewDialogInfo
                {
                    get
                    {
                        return UiUtilsResources.OverviewDialogInfo;
                    }
                }

                public static ImageSource HelpIcon
                {
                    get
                    {
                        // Loads the info image by file name from the shared UI image collection.
                        return UiUtilsImageCollection.GetImageSource("info.gif");
                    }
                }

                // Append help page to HelpUrlPrefix
                private static string GetHelpPage(HelpPage page)
                {
                    // Paths begin with "/" because they are appended to a prefix; NONE gives null,
                    // which leaves an empty -topic.
                    switch (page)
                    {
                        case HelpPage.SEARCH:
                            return "/com.ibm.team.concert.dotnet.doc/topics/c_searching_for_repository_objects.html";
                        case HelpPage.LOG_VIEW:
                            return "/com.ibm.team.concert.dotnet.doc/topics/c_rtc_debug_win.html";
                        case HelpPage.TAN:
                            return "/com.ibm.team.concert.dotnet.doc/topics/c_getting_started_with_jazz_source_control.html";
                        case HelpPage.PENDING_CHANGES:
                            return "/com.ibm.team.concert.dotnet.doc/topics/c_managing_change_sets.html";
                        case HelpPage.HISTORY:
                            return "/com.ibm.team.concert.dotnet.doc/topics/t_exploring_the_history_of_components_and_fles.html";
                        case HelpPage.BUILD:
                            return "/com.ibm.team.concert.dotnet.doc/topics/t_view_build_results.html";
                        case HelpPage.WORKITEMS:
                            return "/com.ibm.team.concert.dotnet.doc/topics/c_getting_started_with_workitems.html";
                        case HelpPage.RFB:
                            return "/com.ibm.team.concert.dotnet.doc/topics/t_viewing_files_in_the_repository.html";
                        case HelpPage.CHANGE_EXPLORER:
                            return "/com.ibm.team.concert.dotnet.doc/topics/t_using_changeexplorer_to_view_changes_ofa_change_set.html";
                        case HelpPage.TEAM_ADVISOR:
                            return "/com.ibm.team.concert.dotnet.doc/topics/t_working_on_and_resolving_workitems.html";
                       case HelpPage.SANDBOX_EXPLORER:
                            return "/com.ibm.team.concert.dotnet.doc/topics/c_sandbox_explorer.html";
                        case HelpPage.NONE:
                            return null;
                      case HelpPage.CLIENT_SERVER_CONNECTION_ERROR:
                            return "/com.ibm.team.concert.dotnet.doc/topics/c_getting_started.html";
                        case HelpPage.WINDOWS_EXPLORER:
                            return "/com.ibm.team.scm.doc/topics/t_scm_shell_intro.html";
                        default: // MAIN_PAGE
                            return "/com.ibm.team.concert.dotnet.doc/topics/c_getting_started.html";
                    }
                }

                /// <summary>
                /// Base address for web help, used when no prefix override is set.
                /// </summary>
                private static String DefaultHelpPrefix = "http://help.example/support/knowledgecenter/SSYMRC_7.0.0";

                // Allow overriding the default prefix - e.g. to point to a Eclipse Help Aggregator URL.
                public static string HelpUrlPrefix
                {
                    get
                    {
                        // A null or empty override counts as unset, so assigning an empty string
                        // restores the default prefix.
                        if (!string.IsNullOrEmpty(helpUrlPrefix))
                            return helpUrlPrefix;

                         return DefaultHelpPrefix;
                    }
                    set
                    {
                        helpUrlPrefix = value;
                    }
                }

                private static string helpUrlPrefix = null;

                /// <summary>
                /// Only WINDOWS_EXPLORER gets a page address, built from HelpUrlPrefix, "/topic/"
                /// and that page's path. Every other page opens DefaultHelpPrefix itself, whatever
                /// HelpUrlPrefix holds.
                /// </summary>
                private static string GetHelpURL(HelpPage page)
                {
                    if (page == HelpPage.WINDOWS_EXPLORER)
                        return string.Format("{0}/topic/{1}", HelpUrlPrefix, "com.ibm.team.scm.doc/topics/t_scm_shell_intro.html");

                    return DefaultHelpPrefix;
                }

                private static string GetLanguage()
                {
                    // Turns a culture name such as en-US into en_US for help.exe's -nl argument.
                    return CultureInfo.CurrentUICulture.Name.Replace('-', '_');
                }


                /// <summary>
                /// Longest build ID kept; a longer first line is cut to its first 50 characters.
                /// </summary>
                const int BUILD_ID_LENGTH = 50;
                /// <summary>
                /// Both outputs start as empty strings. They stay empty if the build file location
                /// is empty, the file is missing, or its first line is empty.
                /// </summary>
                public static void GetProductBuildID(out string productVersion, out string productBuildID)
                {
                    productBuildID = string.Empty;
                    productVersion = string.Empty;


                    string buildFileLocation = EnvironmentUtil.GetBuildFileLocation();

                    // make sure that the file exists first.
                    if (!string.IsNullOrEmpty(buildFileLocation) && File.Exists(buildFileLocation))
                    {
                        StreamReader reader = new StreamReader(buildFileLocation);

                        string buildInfo = reader.ReadLine();
                        if (!string.IsNullOrEmpty(buildInfo))
                        {
                            if (buildInfo.Length > BUILD_ID_LENGTH)
                            {
                                // it can be very very long, just grab the beginning
                                buildInfo = buildInfo.Substring(0, BUILD_ID_LENGTH);
                            }

                            productBuildID = buildInfo;
                        }

                        reader.Close();
                    }

                    // The version is the text between the first character and the first
                    // underscore. Example: the build ID X3.2_99 has its underscore at index 4, so
                    // Substring(1, 3) gives 3.2. An ID without an underscore leaves the version
                    // empty.
                    if (!string.IsNullOrEmpty(productBuildID) &&
                        productBuildID.IndexOf('_') != -1)
                    {
                        productVersion = productBuildID.Substring(1, productBuildID.IndexOf('_') - 1);
                    }
                }
        }
    }
