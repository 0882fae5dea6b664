using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Interop;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace RvtSteelConnectionsUI
{
    /// <summary>
    /// Shared helpers of the connection pages: prompts, the structural-analysis library, code-check
    /// status and the marker transaction names.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Marker names of the add-in's own transactions; a committed change under one of them does
        /// not close the connection dialog.
        /// </summary>
        public const string IdlingTransactionName_UpdateParameters = "SteelConnections.UpdateParameters";
        public const string IdlingTransactionName_SetCodeCheckStatus = "SteelConnections.SetCodeCheckStatus";

        /// <summary>
        /// The analysis library is loaded by name, so the add-in does not depend on it being installed.
        /// </summary>
        const string StructuralAnalysisAssemblyName = "StructuralAnalysis";
        const string StructuralAnalysisTypeName = "StructuralAnalysis.ResultsAnalyser";

        /// <summary>
        /// Joint check status to the host's code-checking status of the connection.
        /// </summary>
        public static readonly Dictionary<UserAutoConstructionObject.NodeStatus, StructuralConnectionCodeCheckingStatus> CalculationStatusMap =
            new Dictionary<UserAutoConstructionObject.NodeStatus, StructuralConnectionCodeCheckingStatus>()
            {
                { UserAutoConstructionObject.NodeStatus.NSS_NONE, StructuralConnectionCodeCheckingStatus.NotCalculated },
                { UserAutoConstructionObject.NodeStatus.NSS_OK, StructuralConnectionCodeCheckingStatus.OkValues },
                { UserAutoConstructionObject.NodeStatus.NSS_NOK, StructuralConnectionCodeCheckingStatus.ValuesNotOk },
            };

        /// <summary>
        /// The text of the steel engine's prompt with this number.
        /// </summary>
        public static string ReadUPS_PRP(int promptId)
        {
            return DatabaseAccess.ReadPrompt(promptId);
        }

        /// <summary>
        /// Whether the engine has a design module for the joint command, so the joint can be checked.
        /// </summary>
        public static bool HasCodeCheckEngine(string command)
        {
            return DatabaseAccess.GetDesignModules(command).Count > 0;
        }

        /// <summary>
        /// Loads the structural-analysis library and creates its analyser; null when either fails.
        /// </summary>
        public static object LoadStructuralAnalysisLib()
        {
            try
            {
                Assembly analysisAssembly = Assembly.Load(StructuralAnalysisAssemblyName);
                return analysisAssembly.CreateInstance(StructuralAnalysisTypeName);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static void BuildResultsAccess(object analyser, Document doc)
        {
            ((dynamic)analyser).BuildResultsAccess(doc);
        }

        public static List<RvtDwgAddon.NodeData> GetNodesData(object analyser, StructuralConnectionHandler connection, Document doc)
        {
            return ((dynamic)analyser).GetNodesData(connection, doc);
        }

        /// <summary>
        /// Handle of the window that holds the element; zero while it is in no window.
        /// </summary>
        public static IntPtr GetParentWindowHandle(DependencyObject element)
        {
            Window window = Window.GetWindow(element);
            return window == null ? IntPtr.Zero : new WindowInteropHelper(window).Handle;
        }
    }
}
