namespace Synoro.Products.PackagingManager.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Synoro.Products.PackagingManager.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to synoro Packaging Manager  is an add-on for Microsoft Excel and provides data imports and solving algorithms for the synoro Packaging-Optimizer, that are accessible via Excel. 
        ///After the installation, you will find an icon to start the optimization on the toolbar of Microsoft Excel. When you start the optimization for the first time the Add-on will ask you to Excel configuration files which are typically located in the Excel installation director ...
        /// </summary>
        public static string HelpWindow_Help_Block {
            get {
                return ResourceManager.GetString("HelpWindow_Help_Block", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Optimizer for Excel.
        /// </summary>
        public static string HelpWindow_Subtitle {
            get {
                return ResourceManager.GetString("HelpWindow_Subtitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Instructions.
        /// </summary>
        public static string HelpWindow_Title {
            get {
                return ResourceManager.GetString("HelpWindow_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap icon_help_info {
            get {
                object obj = ResourceManager.GetObject("icon_help_info", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap icon_pm_languages {
            get {
                object obj = ResourceManager.GetObject("icon_pm_languages", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap icon_pm_loadmasterdata {
            get {
                object obj = ResourceManager.GetObject("icon_pm_loadmasterdata", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap icon_pm_objective {
            get {
                object obj = ResourceManager.GetObject("icon_pm_objective", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap icon_pm_savemasterdata {
            get {
                object obj = ResourceManager.GetObject("icon_pm_savemasterdata", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap icon_pm_visualize {
            get {
                object obj = ResourceManager.GetObject("icon_pm_visualize", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap icon_run {
            get {
                object obj = ResourceManager.GetObject("icon_run", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap icon_settings {
            get {
                object obj = ResourceManager.GetObject("icon_settings", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An initial solution located in the data set  can&apos;t be imported because the current problem struct is incompatible with it&apos;s data struct. Do you want to continue with an optimization without an initial solution?.
        /// </summary>
        public static string InitialSolution_ImportProblem {
            get {
                return ResourceManager.GetString("InitialSolution_ImportProblem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        public static string Label_Close {
            get {
                return ResourceManager.GetString("Label_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add entry to the list.
        /// </summary>
        public static string LoadServerDataWindow_BtAdd_ToolTip {
            get {
                return ResourceManager.GetString("LoadServerDataWindow_BtAdd_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string LoadServerDataWindow_BtCancel_Text {
            get {
                return ResourceManager.GetString("LoadServerDataWindow_BtCancel_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete entry from the list.
        /// </summary>
        public static string LoadServerDataWindow_BtDelete_ToolTip {
            get {
                return ResourceManager.GetString("LoadServerDataWindow_BtDelete_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Load.
        /// </summary>
        public static string LoadServerDataWindow_BtLoad_Text {
            get {
                return ResourceManager.GetString("LoadServerDataWindow_BtLoad_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Items.
        /// </summary>
        public static string LoadServerDataWindow_Items_TabHeader {
            get {
                return ResourceManager.GetString("LoadServerDataWindow_Items_TabHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select entries that you want to load.
        /// </summary>
        public static string LoadServerDataWindow_Label_Select {
            get {
                return ResourceManager.GetString("LoadServerDataWindow_Label_Select", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Orders.
        /// </summary>
        public static string LoadServerDataWindow_Orders_TabHeader {
            get {
                return ResourceManager.GetString("LoadServerDataWindow_Orders_TabHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Package types.
        /// </summary>
        public static string LoadServerDataWindow_PackageTypes_TabHeader {
            get {
                return ResourceManager.GetString("LoadServerDataWindow_PackageTypes_TabHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Post processing for all entries.
        /// </summary>
        public static string LoadServerDataWindow_RBAllEntries_Text {
            get {
                return ResourceManager.GetString("LoadServerDataWindow_RBAllEntries_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Post process selected entries.
        /// </summary>
        public static string LoadServerDataWindow_RBSelectedEntries_Text {
            get {
                return ResourceManager.GetString("LoadServerDataWindow_RBSelectedEntries_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Load server data.
        /// </summary>
        public static string LoadServerDataWindow_Title {
            get {
                return ResourceManager.GetString("LoadServerDataWindow_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The hardware ID needed for the License Key is: .
        /// </summary>
        public static string MSG_HW_ID {
            get {
                return ResourceManager.GetString("MSG_HW_ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The License Key is valid until: .
        /// </summary>
        public static string MSG_LIC_EXPIREDATE {
            get {
                return ResourceManager.GetString("MSG_LIC_EXPIREDATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The master data has been already read and changed in the Programm. To enable the Packaging Manager to read the new data it&apos;s necessary to save the changed data first..
        /// </summary>
        public static string MsgBox_DontRemoveDataDefinitionTable_Text {
            get {
                return ResourceManager.GetString("MsgBox_DontRemoveDataDefinitionTable_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid assignment in row {0}, source {1}.
        /// </summary>
        public static string MsgBox_InvalidAssignmentInRow_Text {
            get {
                return ResourceManager.GetString("MsgBox_InvalidAssignmentInRow_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to At least one of the selected locales is invalid. Locales can be defined in the language editor. Would you like to continue with the current configuration?
        /// </summary>
        public static string MsgBox_InvalidLocale_Text {
            get {
                return ResourceManager.GetString("MsgBox_InvalidLocale_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid order units data in row {0}, source {1}.
        /// </summary>
        public static string MsgBox_InvalidOrderUnits_Text {
            get {
                return ResourceManager.GetString("MsgBox_InvalidOrderUnits_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid package type data in row {0}. Please ensure that all package types exist at least once in the pack matrix. Would you like to continue with the current data set?.
        /// </summary>
        public static string MsgBox_InvalidPackageType_Text {
            get {
                return ResourceManager.GetString("MsgBox_InvalidPackageType_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid solution and unassigned packages found, check for identical item lane assignments that exist multiple times..
        /// </summary>
        public static string MsgBox_InvalidSolution {
            get {
                return ResourceManager.GetString("MsgBox_InvalidSolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Master data import will overwrite existing data. Do you want to proceed?.
        /// </summary>
        public static string MsgBox_LoadMasterData_Text {
            get {
                return ResourceManager.GetString("MsgBox_LoadMasterData_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Master data import failed.
        /// </summary>
        public static string MsgBox_LoadMasterDataProblem_Text {
            get {
                return ResourceManager.GetString("MsgBox_LoadMasterDataProblem_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Master data import done successfully..
        /// </summary>
        public static string MsgBox_LoadMasterDataSuccessfully_Text {
            get {
                return ResourceManager.GetString("MsgBox_LoadMasterDataSuccessfully_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The configuration file {0} contains no locale information. Would you like to set a new configuration file to provide the locale information?.
        /// </summary>
        public static string MsgBox_LocaleSheetMissing_Text {
            get {
                return ResourceManager.GetString("MsgBox_LocaleSheetMissing_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The configuration file {0} contains no or invalid locale information. Would you like to set a new configuration file to provide the locale information?.
        /// </summary>
        public static string MsgBox_LocaleStringMissing_Text {
            get {
                return ResourceManager.GetString("MsgBox_LocaleStringMissing_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The optimization is terminated but there is no result available. Either there is no traffic to handle or there&apos;s an optimization error. Try again with Debug running on and check Debug Window for error mesages..
        /// </summary>
        public static string MsgBox_NoResultDelivered_Text {
            get {
                return ResourceManager.GetString("MsgBox_NoResultDelivered_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The sum of parallel optimizers and parallel solving units per optimizer exceeds the number of total processors ({0}). Please decrease the number of parallel tasks manually..
        /// </summary>
        public static string MsgBox_NrCores_Exceeded {
            get {
                return ResourceManager.GetString("MsgBox_NrCores_Exceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The optimization is terminated..
        /// </summary>
        public static string MsgBox_OptimizationTermationResult_Text {
            get {
                return ResourceManager.GetString("MsgBox_OptimizationTermationResult_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The local optimizer could not been shut down. Please do not start another optimization since it will very likely fail..
        /// </summary>
        public static string MsgBox_OptimizationTerminated_Text {
            get {
                return ResourceManager.GetString("MsgBox_OptimizationTerminated_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The optimization hit the run time limit (= runtime + 20%). Likely some more time is needed to deliver the result. Do you want to wait some more time?.
        /// </summary>
        public static string MsgBox_OptimizationTerminationError_Timeout_Text {
            get {
                return ResourceManager.GetString("MsgBox_OptimizationTerminationError_Timeout_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Package with ID {0} has more than one package type assigned. Would you like to continue?.
        /// </summary>
        public static string MsgBox_PackageWithMultiplePackageTypes_Text {
            get {
                return ResourceManager.GetString("MsgBox_PackageWithMultiplePackageTypes_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Would you like to transfer the current data to the web data center?.
        /// </summary>
        public static string MsgBox_SaveMasterData_Text {
            get {
                return ResourceManager.GetString("MsgBox_SaveMasterData_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data transfer failed..
        /// </summary>
        public static string MsgBox_SaveMasterDataProblem_Text {
            get {
                return ResourceManager.GetString("MsgBox_SaveMasterDataProblem_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data transfer done successfully..
        /// </summary>
        public static string MsgBox_SaveMasterDataSuccessfully_Text {
            get {
                return ResourceManager.GetString("MsgBox_SaveMasterDataSuccessfully_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The master data has been already read and changed in the Programm. To enable synoro Packaging Manager to read the header information it&apos;s necessary to save the changed data first. Would like to do this now?.
        /// </summary>
        public static string MsgBox_StopEditFirst_Text {
            get {
                return ResourceManager.GetString("MsgBox_StopEditFirst_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Instructions.
        /// </summary>
        public static string PMRibbon_Label_BtPMInstructions {
            get {
                return ResourceManager.GetString("PMRibbon_Label_BtPMInstructions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Language Editor.
        /// </summary>
        public static string PMRibbon_Label_BtPMLanguageEditor {
            get {
                return ResourceManager.GetString("PMRibbon_Label_BtPMLanguageEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Load Master Data.
        /// </summary>
        public static string PMRibbon_Label_BtPMLoadMasterData {
            get {
                return ResourceManager.GetString("PMRibbon_Label_BtPMLoadMasterData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Objectives.
        /// </summary>
        public static string PMRibbon_Label_BtPMObjectives {
            get {
                return ResourceManager.GetString("PMRibbon_Label_BtPMObjectives", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run.
        /// </summary>
        public static string PMRibbon_Label_BtPMRun {
            get {
                return ResourceManager.GetString("PMRibbon_Label_BtPMRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save Master Data.
        /// </summary>
        public static string PMRibbon_Label_BtPMSaveMasterData {
            get {
                return ResourceManager.GetString("PMRibbon_Label_BtPMSaveMasterData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings.
        /// </summary>
        public static string PMRibbon_Label_BtPMSettings {
            get {
                return ResourceManager.GetString("PMRibbon_Label_BtPMSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Post Optimization.
        /// </summary>
        public static string PMRibbon_Label_TbPMVisualize {
            get {
                return ResourceManager.GetString("PMRibbon_Label_TbPMVisualize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Instructions.
        /// </summary>
        public static string PMRibbon_Screentip_BtPMInstructions {
            get {
                return ResourceManager.GetString("PMRibbon_Screentip_BtPMInstructions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Language Editor.
        /// </summary>
        public static string PMRibbon_Screentip_BtPMLanguageEditor {
            get {
                return ResourceManager.GetString("PMRibbon_Screentip_BtPMLanguageEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Load Master Data.
        /// </summary>
        public static string PMRibbon_Screentip_BtPMLoadMasterData {
            get {
                return ResourceManager.GetString("PMRibbon_Screentip_BtPMLoadMasterData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manage Objectives.
        /// </summary>
        public static string PMRibbon_Screentip_BtPMObjectives {
            get {
                return ResourceManager.GetString("PMRibbon_Screentip_BtPMObjectives", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run Packaging Optimization.
        /// </summary>
        public static string PMRibbon_Screentip_BtPMRun {
            get {
                return ResourceManager.GetString("PMRibbon_Screentip_BtPMRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save Master Data.
        /// </summary>
        public static string PMRibbon_Screentip_BtPMSaveMasterData {
            get {
                return ResourceManager.GetString("PMRibbon_Screentip_BtPMSaveMasterData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Settings.
        /// </summary>
        public static string PMRibbon_Screentip_BtPMSettings {
            get {
                return ResourceManager.GetString("PMRibbon_Screentip_BtPMSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Analyze optimization result.
        /// </summary>
        public static string PMRibbon_Screentip_TbPMVisualize {
            get {
                return ResourceManager.GetString("PMRibbon_Screentip_TbPMVisualize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Client-Server.
        /// </summary>
        public static string SettingsWindow_ClientServer_TabHeader {
            get {
                return ResourceManager.GetString("SettingsWindow_ClientServer_TabHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create key pairs.
        /// </summary>
        public static string SettingsWindow_ClientServerTab_BtCreateKeyPairs {
            get {
                return ResourceManager.GetString("SettingsWindow_ClientServerTab_BtCreateKeyPairs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server URL:.
        /// </summary>
        public static string SettingsWindow_ClientServerTab_ServerUrl_Text {
            get {
                return ResourceManager.GetString("SettingsWindow_ClientServerTab_ServerUrl_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use encrypted transfer if possible.
        /// </summary>
        public static string SettingsWindow_ClientServerTab_UseEncryptedTransfer_Text {
            get {
                return ResourceManager.GetString("SettingsWindow_ClientServerTab_UseEncryptedTransfer_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Optimization.
        /// </summary>
        public static string SettingsWindow_Optimization_TabHeader {
            get {
                return ResourceManager.GetString("SettingsWindow_Optimization_TabHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add initial solution if possible.
        /// </summary>
        public static string SettingsWindow_OptimizationTab_AddInitialSolution {
            get {
                return ResourceManager.GetString("SettingsWindow_OptimizationTab_AddInitialSolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string SettingsWindow_OptimizationTab_Cancel {
            get {
                return ResourceManager.GetString("SettingsWindow_OptimizationTab_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keep temp. files for analysis.
        /// </summary>
        public static string SettingsWindow_OptimizationTab_KeepTempFiles {
            get {
                return ResourceManager.GetString("SettingsWindow_OptimizationTab_KeepTempFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max. Pool Size:.
        /// </summary>
        public static string SettingsWindow_OptimizationTab_MaxPoolSize_Text {
            get {
                return ResourceManager.GetString("SettingsWindow_OptimizationTab_MaxPoolSize_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The max. pool size is about the solution quality and the length to complete optimization. A high max. pool size is better to refine the solution but significally increases the time to complete optimization..
        /// </summary>
        public static string SettingsWindow_OptimizationTab_MaxPoolSize_ToolTip {
            get {
                return ResourceManager.GetString("SettingsWindow_OptimizationTab_MaxPoolSize_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ok.
        /// </summary>
        public static string SettingsWindow_OptimizationTab_Ok {
            get {
                return ResourceManager.GetString("SettingsWindow_OptimizationTab_Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parallel Optimizers:.
        /// </summary>
        public static string SettingsWindow_OptimizationTab_ParallelOptimizers_Text {
            get {
                return ResourceManager.GetString("SettingsWindow_OptimizationTab_ParallelOptimizers_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parallel optimizers is a powerful tool to shorten the time to complete optimization. To deliver a satisfying solution 3 is usually more than enough. More than 5 optimizers do not deliver further improvement..
        /// </summary>
        public static string SettingsWindow_OptimizationTab_ParallelOptimizers_ToolTip {
            get {
                return ResourceManager.GetString("SettingsWindow_OptimizationTab_ParallelOptimizers_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parallel Solving Units:.
        /// </summary>
        public static string SettingsWindow_OptimizationTab_ParallelSolvingUnits_Text {
            get {
                return ResourceManager.GetString("SettingsWindow_OptimizationTab_ParallelSolvingUnits_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parallel solving units assigns multiple CPUs to one optimizer instance. Should be zero in most cases expect really huge problem sizes..
        /// </summary>
        public static string SettingsWindow_OptimizationTab_ParallelSolvingUnits_ToolTip {
            get {
                return ResourceManager.GetString("SettingsWindow_OptimizationTab_ParallelSolvingUnits_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pool Size:.
        /// </summary>
        public static string SettingsWindow_OptimizationTab_PoolSize_Text {
            get {
                return ResourceManager.GetString("SettingsWindow_OptimizationTab_PoolSize_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The pool size is about the solution quality and the length to complete optimization. A high pool size is better to refine the solution and decreases the time to complete optimization..
        /// </summary>
        public static string SettingsWindow_OptimizationTab_PoolSize_ToolTip {
            get {
                return ResourceManager.GetString("SettingsWindow_OptimizationTab_PoolSize_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Runtime (min.):.
        /// </summary>
        public static string SettingsWindow_OptimizationTab_Runtime_Text {
            get {
                return ResourceManager.GetString("SettingsWindow_OptimizationTab_Runtime_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Runtime is constant. Means the optimization will run for defined time..
        /// </summary>
        public static string SettingsWindow_OptimizationTab_Runtime_ToolTip {
            get {
                return ResourceManager.GetString("SettingsWindow_OptimizationTab_Runtime_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set Default.
        /// </summary>
        public static string SettingsWindow_OptimizationTab_SetDefault {
            get {
                return ResourceManager.GetString("SettingsWindow_OptimizationTab_SetDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings.
        /// </summary>
        public static string SettingsWindow_Title {
            get {
                return ResourceManager.GetString("SettingsWindow_Title", resourceCulture);
            }
        }
    }
}
