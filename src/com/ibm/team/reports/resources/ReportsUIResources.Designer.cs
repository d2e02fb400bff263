namespace com.ibm.team.reports.resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ReportsUIResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ReportsUIResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.reports.resources.ReportsUIResources", typeof(ReportsUIResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string CalcelButton {
            get {
                return ResourceManager.GetString("CalcelButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm Delete.
        /// </summary>
        internal static string ConfirmDeleteDlgTitle {
            get {
                return ResourceManager.GetString("ConfirmDeleteDlgTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy URL.
        /// </summary>
        internal static string CopyURL_Menu {
            get {
                return ResourceManager.GetString("CopyURL_Menu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Report....
        /// </summary>
        internal static string CreateReport_Menu {
            get {
                return ResourceManager.GetString("CreateReport_Menu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} contains reports not owned by you that may depend on each other. Deleting these reports cannot be undone. Do you want to proceed with this deletion?.
        /// </summary>
        internal static string DeleteFolderMsg {
            get {
                return ResourceManager.GetString("DeleteFolderMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete Report.
        /// </summary>
        internal static string DeleteReport {
            get {
                return ResourceManager.GetString("DeleteReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete....
        /// </summary>
        internal static string DeleteReport_Menu {
            get {
                return ResourceManager.GetString("DeleteReport_Menu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You are about to delete report {0}. This operation cannot be undone.
        /// 
        ///Do you want to proceed?.
        /// </summary>
        internal static string DeleteReportMsg {
            get {
                return ResourceManager.GetString("DeleteReportMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to retrieve reports data.
        /// </summary>
        internal static string ErrorFetchingPlanData {
            get {
                return ResourceManager.GetString("ErrorFetchingPlanData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fetching Reports Data....
        /// </summary>
        internal static string FetchingReportsData {
            get {
                return ResourceManager.GetString("FetchingReportsData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        internal static string OkButton {
            get {
                return ResourceManager.GetString("OkButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open.
        /// </summary>
        internal static string Open_Menu {
            get {
                return ResourceManager.GetString("Open_Menu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Refresh.
        /// </summary>
        internal static string Refresh_Menu {
            get {
                return ResourceManager.GetString("Refresh_Menu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rename Report.
        /// </summary>
        internal static string RenameReport {
            get {
                return ResourceManager.GetString("RenameReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rename....
        /// </summary>
        internal static string RenameReport_Menu {
            get {
                return ResourceManager.GetString("RenameReport_Menu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rename Report.
        /// </summary>
        internal static string RenameReportDlgTitle {
            get {
                return ResourceManager.GetString("RenameReportDlgTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report name:.
        /// </summary>
        internal static string RenameReportLabel {
            get {
                return ResourceManager.GetString("RenameReportLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reports{0}.
        /// </summary>
        internal static string ReportsDomain {
            get {
                return ResourceManager.GetString("ReportsDomain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set as Default.
        /// </summary>
        internal static string SetDefaultReport {
            get {
                return ResourceManager.GetString("SetDefaultReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set as Default.
        /// </summary>
        internal static string SetDefaultReport_Menu {
            get {
                return ResourceManager.GetString("SetDefaultReport_Menu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  There is already a report set as default.
        /// 
        ///Are you sure you want to replace {0} as the default report for this folder? </body></html>.
        /// </summary>
        internal static string SetDefaultReportMsg {
            get {
                return ResourceManager.GetString("SetDefaultReportMsg", resourceCulture);
            }
        }
    }
}
