/*
 * Holds the add-in's application entry point and its support types. UIAddInsLocator resolves
 * assemblies that fail to load from an AddIns\SteelConnections folder under the process directory.
 * SteelConnection installs that resolver when it is constructed. On startup it loads units, hooks
 * itself in as SteelModelManager's UI proxy, hides a settings panel, registers commands, events,
 * two external servers and a connections provider; shutdown undoes the events, commands and units.
 * It also lazily loads an analysis library once and relays document status changes through a
 * static event. Journaling stores connection parameter sets in journal data under keys of the form
 * header#item#index with type-prefixed values, and rebuilds the sets on replay.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.UI;

using RvtSteelConnectionsUI.Commands;

using RvtDwgAddon;
using RvtSteelConnectionsDB;
using UIFramework;
using UIFrameworkServices;

namespace RvtSteelConnectionsUI
{
    public interface IAddInsLocator
    {
        /// <summary>
        /// Receives a base directory under which dependent assemblies are searched.
        /// </summary>
        void InstallLocator(string path);
    }

    [Guid("9DE962FD-B3DA-41CC-BE22-574349BC261B")]
    [ComVisible(true)]
    public class UIAddInsLocator : IAddInsLocator
    {
        public UIAddInsLocator()
        {
        }

        string _path = string.Empty;

        public void InstallLocator(string path)
        {
            // A base path "X" becomes "X\AddIns\SteelConnections"; AssemblyResolve looks for DLLs
            // there.
            _path = path + "\\AddIns\\SteelConnections";

            // Each call adds another handler to the current AppDomain.
            System.AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyResolve);

        }

        Assembly AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // The requested name is cut at the first comma to drop version and culture, e.g. "Foo,
            // Version=..." gives "Foo"; without a comma it is cut at ".dll", and with neither it
            // returns null.
            int ix = args.Name.IndexOf(",");

            if (ix == -1)
                ix = args.Name.IndexOf(".dll");

            if (ix > -1)
            {
                string assemblyName = args.Name.Substring(0, ix);

                string candidate = System.IO.Path.Combine(_path, assemblyName + ".dll");

                // Only an existing file is loaded; otherwise null is returned so the failure
                // passes on to other resolvers or the runtime.
                if (File.Exists(candidate))
                {
                    return System.Reflection.Assembly.LoadFrom(candidate);
                }
            }

            return null;
        }
    }

    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual), 
    Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual), 
    Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]
    public class SteelConnection : IExternalApplication, IUIProxy
    {
        /// <summary>
        /// Works with _bAnalyzerLoaded so loading is tried at most once; if the library loader
        /// returns null, the flag stops retries and the getter keeps returning null.
        /// </summary>
        static object _analyzer = null;

        public static object Analyser
        {
            get
            {
                if (_analyzer == null && !_bAnalyzerLoaded)
                    LoadAnalyzer();
                return _analyzer;
            }
            private set
            {
                _analyzer = value;
            }
        }

        static bool _bAnalyzerLoaded = false;
        static void LoadAnalyzer()
        {
            Analyser = Utils.LoadStructuralAnalysisLib();
            _bAnalyzerLoaded = true;
        }


        /// <summary>
        /// The parameter is optional, so Application_ViewActivated raises the event with a null
        /// argument.
        /// </summary>
        public delegate void DocumentStatusChanged(System.EventArgs e = null);

        public static event DocumentStatusChanged DocStatusChanged;

        AddInId m_thisAppId;

        public SteelConnection()
        {
            // Runs in the constructor, before Revit calls OnStartup, so the add-in's dependent
            // assemblies can be resolved from that point on.
            InstallAddInsLocator();
        }

        public Autodesk.Revit.UI.Result OnShutdown(UIControlledApplication application)
        {
           
            // Undoes OnStartup's units fill, Idling and ViewActivated subscriptions, and command
            // registration.
            UnitsTransform.Clear();
            application.Idling -= Application_Idling;

            ExtCommands.UnRegisterCommands(application);

            application.ViewActivated -= Application_ViewActivated;

            return (Result.Succeeded);
        }

        public Autodesk.Revit.UI.Result OnStartup(UIControlledApplication application)
        {
            m_thisAppId = application.ActiveAddInId;

           UnitsTransform.FillUnits();

            // to continue to receive the callbacks when a save  is completed on the Slumnail as a Service
            SteelModelManager.Instance.UIProxy = this;

            //----------------------
            // Adding the commands
            //----------------------

            // to hide AS Settings panel
            Autodesk.Windows.RibbonTab steelTab = UIFramework.RevitRibbonControl.RibbonControl.FindTab("Steel");//(SteelUI.CommandBarTabSteel) const
            // If the tab or the panel is not found, nothing is hidden and startup continues.
            if (steelTab != null)
            {
                Autodesk.Windows.RibbonPanel asSettingsPanel = steelTab.FindPanel("ext_entity_esf_settings");//(SteelUI.CommandBarId.ExtESFSettings) const
                if (asSettingsPanel != null)
                {
                    asSettingsPanel.IsVisible = false;
                }
            }

            ExtCommands.RegisterCommands(application);

            application.ViewActivated += Application_ViewActivated;

            application.Idling += Application_Idling;

            // register connection schtufs
            var service = ExternalServiceRegistry.GetService(ExternalServices.BuiltInExternalServices.ModifyConnectionParametersService);
            // Registration happens only for a SingleServerService, because activating a server by
            // id is done on that type.
            if (service != null && service is SingleServerService)
            {
                try
                {
                    var description = (SingleServerService)service;
                    IExternalServer server = new ModifyConnectionParametersServer();
                    service.AddServer(server);
                    description.SetActiveServer(server.GetServerId());
                }
                catch (System.Exception e)
                {
                    // do nothing, it means server somehow not redestered correctly by revit
                }
            }

            // The connection-type-changed server is registered on its own service the same way.
            IExternalServer typeChangedServer = new ConnectionTypeChangedServer();
            // The service is looked up through the server's own GetServiceId, and the later steps
            // are skipped when it is not a SingleServerService.
            var typeChangedService = ExternalServiceRegistry.GetService(typeChangedServer.GetServiceId()) as SingleServerService;
            if (typeChangedService != null)
            {
                try
                {
                    typeChangedService.AddServer(typeChangedServer);
                    typeChangedService.SetActiveServer(typeChangedServer.GetServerId());
                }
                catch (System.Exception e)
                {
                }
            }

            // The host asks this provider which connection types fit a connection's members.
            Autodesk.Revit.DB.Structure.StructuralConnectionsProviders.Register(new StructuralConnectionsProvider());

            return (Result.Succeeded);
        }

        private void Application_Idling(object sender, Autodesk.Revit.UI.Events.IdlingEventArgs e)
        {
            UIApplication o_rvtApp = sender as UIApplication;
            DocumentSet cRevitDocs = o_rvtApp.Application.Documents;
            // Every open document is passed to SteelModelManager.Idling; if any of them needs a
            // sync, SetRaiseWithoutDelay asks Revit to raise Idling again without waiting.
            using (DocumentSetIteratorForward cIter = new DocumentSetIteratorForward(cRevitDocs))
            {
                while (cIter.MoveNext())
                {
                    Autodesk.Revit.DB.Document o_curDoc = cIter.Current as Autodesk.Revit.DB.Document;

                    if (o_curDoc != null)
                    {
                        // check mass model updates required
                        bool bSyncRequired = false;
                        SteelModelManager.Instance.Idling(o_curDoc, out bSyncRequired);

                        if (bSyncRequired)
                        {
                            e.SetRaiseWithoutDelay();
                        }
                    }
                }
            }
        }

        private void Application_ViewActivated(object sender, Autodesk.Revit.UI.Events.ViewActivatedEventArgs e)
        {
            // Raised with no argument whenever a view becomes active.
            if (DocStatusChanged != null)
                DocStatusChanged();
        }

        void InstallAddInsLocator()
        {
            // Installing the AddInsLocator when running as SaaS process
            UIAddInsLocator locator = new UIAddInsLocator();
            // The base path is the folder of the running process's main executable.
            locator.InstallLocator(System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName));
        }

        void IUIProxy.DocStatusChanged(EventArgs e)
        {
            // Forwards proxy notifications, with their argument, to the same static event that
            // view activation raises.
            if (DocStatusChanged != null)
                DocStatusChanged(e);
        }

        public bool IsDebugModeEnabled(string strDebugModeName)
        {
            return DebugModeService.isDebugModeEnabled(strDebugModeName);
        }

        public void DisplayError(string strError)
        {
            // Shows the message in a task dialog whose title comes from the addon's resources.
            Autodesk.Revit.UI.TaskDialog.Show(RvtDwgAddon.Properties.Resources.RvtExtWarning_TaskDlgTitle, strError);
        }
    }

    public class Journaling
    {

        private const string SEPARATOR = "#";

        /// <summary>
        /// structural connection info to write
        /// </summary>
        private IDictionary<string, string> m_dataMap;
        /// <summary>
        /// Appended to each key and increased after each written parameter set, so sets that share
        /// a header stay separate.
        /// </summary>
        private int m_nDataSetIndex;
        /// <summary>
        /// command data
        /// </summary>
        private Autodesk.Revit.UI.ExternalCommandData m_commandData;
        /// <summary>
        /// journal data mode
        /// </summary>
        private bool m_bIsRecording;
        /// <summary>
        /// attribute to set journal data mode(if set to true then its in record mode)
        /// </summary>
        public bool IsRecording
        {
            get
            {
                return m_bIsRecording;
            }
            set
            {
                m_bIsRecording = value;
            }
        }

        public Journaling(Autodesk.Revit.UI.ExternalCommandData commandData)
        {
            m_commandData = commandData;
            // Recording mode applies when the command has no journal data yet, and replay mode
            // when it already has entries.
            m_bIsRecording = m_commandData.JournalData.Count > 0 ? false : true;
            m_dataMap = m_commandData.JournalData;
            m_nDataSetIndex = 0;
        }

        /// <summary>
        /// Write option data
        /// </summary>
        /// <param name="doc"> docuemnt</param>
        /// <param name="connection">connection</param>
        public void WriteJournal(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.Structure.StructuralConnectionHandler connection)
        {
            if (doc == null || connection == null)
                return;

            SteelConnectionParameters parameters = null;
            // Every enum value is tried; types with no stored parameters are skipped and do not
            // use up a set index.
            var paramType = Enum.GetValues(typeof(SteelConnectionParametersType));

            foreach (SteelConnectionParametersType item in paramType)
            {
                parameters = SteelConnectionExtensibleStorage.ReadParameters(
                    doc, connection, item);

                if (parameters != null)
                {
                    WriteParamSet(parameters);
                    m_nDataSetIndex++;
                }
            }
        }

        /// <summary>
        /// Fill the data from journal data
        /// </summary>
        internal List<SteelConnectionParameters> FillConnectionParameters()
        {
            List<SteelConnectionParameters> connectionParams = new List<SteelConnectionParameters>();

            IDictionary<string, string> data = m_commandData.JournalData;

            int dataCount = data.Count;

            // Replay only: an empty list is returned in recording mode or when there is no data.
            if (m_bIsRecording || dataCount == 0)
                return connectionParams;

            // regex for key string's retrieving the actual key
            Regex regex = new Regex(@"(?<=\#)(.*?)(?=\#)");

            // get the schema maps
            List<String> values = SteelConnectionExtensibleStorage.SchemaMap.Values.ToList();

            foreach (string headerName in values)
            {
                try
                {
                    // group all parameters in  this header by data set separator
                    var paramsInHeaderGrouped = data
                            .Where(x => x.Key.Substring(0, x.Key.IndexOf(SEPARATOR)).Equals(headerName))
                            .GroupBy(x => (x.Key.Substring(x.Key.LastIndexOf(SEPARATOR) + 1, x.Key.Length - x.Key.LastIndexOf(SEPARATOR) - 1)))
                            .ToList();


                    for (int i = 0; i < paramsInHeaderGrouped.Count; i++)
                    {
                        // get the parameters of ith set 
                        var paramSet = paramsInHeaderGrouped[i].ToList();

                        // Each group becomes one SteelConnectionParameters under the current
                        // header.
                        SteelConnectionParameters steelParams = new SteelConnectionParameters();
                        steelParams.HeaderName = headerName;

                        foreach (var item in paramSet)
                        {
                            string dataValue = item.Value;
                            int length = dataValue.Length;
                            // The first letter holds the type: "i" int, "d" double, "s" string;
                            // any other letter, or an empty value, leaves the value null.
                            string type = length > 0 ? dataValue.Substring(0, 1) : string.Empty;
                            object value = null;
                            if (string.Compare(type, "i") == 0)
                            {
                                // The prefix letter is removed before conversion, e.g. "i12" gives
                                // 12, "d2.5" gives 2.5 and "sM20" gives "M20".
                                value = Convert.ToInt32(dataValue.Substring(1, length - 1));
                            }
                            else if (string.Compare(type, "d") == 0)
                            {
                                value = Convert.ToDouble(dataValue.Substring(1, length - 1));
                            }
                            else if (string.Compare(type, "s") == 0)
                            {
                                value = dataValue.Substring(1, length - 1);
                            }
                            var match = regex.Match(item.Key);
                            if (match != null && match.Success)
                            {
                                // The value is stored under the item name taken from the key; keys
                                // the regex does not match are skipped.
                                steelParams.Filer.WriteItem(value, match.Value);
                            }
                        }
                        connectionParams.Add(steelParams);
                    }
                }
                catch (Exception ex) { }
            }
            return connectionParams;
        }


        /// <summary>
        /// write parameters to journal data
        /// </summary>
        /// <param name="parameters">parameters</param>
        private void WriteParamSet(SteelConnectionParameters parameters)
        {
            if (parameters == null)
                return;

            var items = parameters.Filer.GetItems();
            foreach (var item in items)
            {
                // keep the key in format "header#itemame#datasetIndex"
                // datasetIndex is unique for each parameter set
                string key = parameters.HeaderName + SEPARATOR + item.Key + SEPARATOR + m_nDataSetIndex.ToString();
                string value = string.Empty;
                // Values of any type other than int, double or string are written as an empty
                // string, which replay turns back into null.
                var type = item.Value.GetType();
                if (type == typeof(int))
                {
                    value = "i" + item.Value.ToString();
                }
                else if (type == typeof(double))
                {
                    value = "d" + item.Value.ToString();
                }
                else if (type == typeof(string))
                {
                    value = "s" + item.Value.ToString();
                }
                m_dataMap.Add(key, value);
            }
        }
    }
}
