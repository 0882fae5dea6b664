// Stand-in for the host's bridge library to the steel engine (RvtDwgAddon and its Utils, Materials
// and Properties namespaces): per document attachments that link host element ids with engine
// handles and unique ids, the fabrication transaction, change requests from the host to the engine,
// node data of analysis results, the idle-time sync and the add-in's UI proxy.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.StructuralAnalysis;
using Autodesk.Revit.DB;

namespace RvtDwgAddon
{
    /// <summary>What the bridge asks of the add-in's UI.</summary>
    public interface IUIProxy
    {
        void DocStatusChanged(EventArgs e);
        bool IsDebugModeEnabled(string strDebugModeName);
        void DisplayError(string strError);
    }

    /// <summary>What the bridge tells the open design page.</summary>
    public interface IJointUINotifications
    {
        void UpdateUIAfterDesignModuleChanged(bool useAutomaticValues, bool useDetailedTorsors, string reportFileName, string shortReportFileName);
        void UpdateUIAfterCheckOrPresize(bool codeCheckPassed, string reportFileName, string shortReportFileName);
        void UpdateUIAfterUseDetailedTorsorsChanged(int useDetailedTorsors);
    }

    /// <summary>Links host element ids with engine handles; unique ids come from the engine objects.</summary>
    public class RvtExtLink
    {
        readonly Dictionary<ElementId, string> _handles = new Dictionary<ElementId, string>();

        public void Link(ElementId revitId, FilerObject obj) { _handles[revitId] = obj.Handle; }

        public string GetExtHandle(ElementId revitId)
        {
            string handle;
            return revitId != null && _handles.TryGetValue(revitId, out handle) ? handle : string.Empty;
        }

        public string GetExtHandle(Guid uid)
        {
            var obj = FilerObject.GetFilerObjectByUniqueId(uid);
            return obj == null ? string.Empty : obj.Handle;
        }

        public Guid GetExtUniqueId(string handle)
        {
            var obj = FilerObject.GetFilerObjectByHandle(handle);
            return obj == null ? Guid.Empty : obj.UniqueId;
        }

        public Guid GetExtUniqueId(ElementId revitId) { return GetExtUniqueId(GetExtHandle(revitId)); }

        public ElementId GetRevitId(string handle)
        {
            var pair = _handles.FirstOrDefault(p => p.Value == handle);
            return pair.Key ?? ElementId.InvalidElementId;
        }

        public ElementId GetRevitId(Guid uid) { return GetRevitId(GetExtHandle(uid)); }
    }

    public class CADDatabase
    {
        internal CADDatabase(SteelAttDocument owner) { _owner = owner; }

        readonly SteelAttDocument _owner;

        /// <summary>Writes the model to the path, which becomes the model's file.</summary>
        public void SaveAs(string path)
        {
            System.IO.File.WriteAllLines(path, FilerObject.AllObjects.Select(o => o.Type + " " + o.Handle + " " + o.UniqueId));
            _owner.ExtModelFilePath = path;
        }
    }

    public class SteelDatabase
    {
        internal SteelDatabase(SteelAttDocument owner) { CADDatabase = new CADDatabase(owner); }

        public CADDatabase CADDatabase { get; private set; }
    }

    /// <summary>The steel model attached to one host document.</summary>
    public class SteelAttDocument
    {
        readonly Queue<ElementId> _pendingChanges = new Queue<ElementId>();

        internal SteelAttDocument(string modelId, string modelFilePath)
        {
            ExtModelId = modelId;
            ExtModelFilePath = modelFilePath;
            RevitLink = new RvtExtLink();
            Db = new SteelDatabase(this);
            RegisteredChanges = new List<ChangesFromRvt.ChangeInfo>();
        }

        public RvtExtLink RevitLink { get; private set; }
        public SteelDatabase Db { get; private set; }
        public string ExtModelId { get; private set; }
        public string ExtModelFilePath { get; internal set; }
        public Guid ConnectionBeingEditedNow { get; set; }

        /// <summary>Changes made from the connection dialog, which the next sync leaves alone.</summary>
        internal IList<ChangesFromRvt.ChangeInfo> RegisteredChanges { get; private set; }

        /// <summary>The host element changed; the steel model takes it at the next idle time.</summary>
        public void ElementChanged(ElementId id) { _pendingChanges.Enqueue(id); }

        internal bool SyncNext()
        {
            if (_pendingChanges.Count == 0)
                return false;
            _pendingChanges.Dequeue();
            return true;
        }
    }

    public class SteelModelManager
    {
        static readonly SteelModelManager _instance = new SteelModelManager();
        readonly Dictionary<Document, SteelAttDocument> _attachments = new Dictionary<Document, SteelAttDocument>();

        public static SteelModelManager Instance { get { return _instance; } }

        public IUIProxy UIProxy { get; set; }

        /// <summary>Attaches a steel model to the document; its changes reach the UI proxy.</summary>
        public SteelAttDocument Attach(Document document, string modelId, string modelFilePath)
        {
            var attachments = new SteelAttDocument(modelId, modelFilePath);
            _attachments[document] = attachments;
            document.DocumentChanged += (sender, e) => { if (UIProxy != null) UIProxy.DocStatusChanged(e); };
            return attachments;
        }

        public SteelAttDocument GetAttachments(Document document)
        {
            SteelAttDocument attachments;
            return document != null && _attachments.TryGetValue(document, out attachments) ? attachments : null;
        }

        /// <summary>Syncs one pending change of the document's steel model; true when it had one.</summary>
        public void Idling(Document document, out bool syncRequired)
        {
            var attachments = GetAttachments(document);
            syncRequired = attachments != null && attachments.SyncNext();
        }

        public static void MapMaterialsToAS(Document document, string modelFilePath, bool overwrite)
        {
            var attachments = Instance.GetAttachments(document);
            if (attachments != null && (overwrite || !System.IO.File.Exists(modelFilePath + ".materials")))
                System.IO.File.WriteAllText(modelFilePath + ".materials", attachments.ExtModelId);
        }
    }

    public class SteelDwgServices
    {
        static readonly SteelDwgServices _instance = new SteelDwgServices();

        public static SteelDwgServices Instance { get { return _instance; } }

        public static void PrepareDatabases() { Autodesk.AdvanceSteel.CADLink.Database.DatabaseAccess.Prepare(); }
    }

    /// <summary>
    /// Scope in which the engine's model is read or written. The stand-in engine's model is always
    /// open, so the scope, nested or not, only marks where the model is used.
    /// </summary>
    public class FabricationTransaction : IDisposable
    {
        public FabricationTransaction(Document document, bool readOnly, string name)
        {
        }

        public void Dispose()
        {
        }
    }

    public enum SteelElementChangeType { kChangeNSAModuleName, kPresizing, kCheck, kChangeUseDetailedTorsor, sectSpecificEfforts, sectSpecificCode }

    public static class ChangesFromRvt
    {
        public class ChangeInfo
        {
            public Guid ASUniqueID;
            public SteelElementChangeType type;
            public ParameterValue paramValue;
            public Effort[] efforts;
            public IFiler jointFiler;
        }

        public static IJointUINotifications CodeCheckUI { get; set; }

        /// <summary>Keeps the change so that the next sync of the document does not undo it.</summary>
        public static void RegisterOrApplyJointDlgChange(Document document, ChangeInfo change)
        {
            var attachments = SteelModelManager.Instance.GetAttachments(document);
            if (attachments != null)
                attachments.RegisteredChanges.Add(change);
        }
    }

    /// <summary>Analysis results at a connection's node: effort sets per member (driver).</summary>
    public class NodeData
    {
        public NodeData()
        {
            Results = new Dictionary<int, List<double[]>>();
            Drivers = new List<int>();
            NodeEnd = new List<int>();
        }

        /// <summary>Per member id, its effort sets: Fx, Fy, Fz, Mx, My, Mz at the start, then at the end.</summary>
        public Dictionary<int, List<double[]>> Results { get; private set; }

        /// <summary>The members that meet at the node.</summary>
        public List<int> Drivers { get; private set; }

        /// <summary>For each driver, the end of the member at the node: 0 for its start, 1 for its end.</summary>
        public List<int> NodeEnd { get; private set; }

        public static Effort GetEffort(double[] result, int nodeEnd)
        {
            int i = nodeEnd == 0 ? 0 : 6;
            return new Effort(result[i], result[i + 1], result[i + 2], result[i + 3], result[i + 4], result[i + 5]);
        }
    }
}

namespace RvtDwgAddon.Utils
{
    public static class SteelModelUtilities
    {
        /// <summary>The host's code-checking status of the connection, as a number.</summary>
        public static int GetASCodeCheckStatus(Document document, ElementId connectionId)
        {
            var connection = document.GetElement(connectionId) as Autodesk.Revit.DB.Structure.StructuralConnectionHandler;
            return connection == null ? 0 : (int)connection.CodeCheckingStatus;
        }

        /// <summary>True for an object that a joint created; gives that joint's unique id.</summary>
        public static bool IsSubelement(FilerObject obj, out Guid connectionId)
        {
            var joint = FilerObject.AllObjects.OfType<UserAutoConstructionObject>().FirstOrDefault(j => j.CreatedObjects.Contains(obj));
            connectionId = joint == null ? Guid.Empty : joint.UniqueId;
            return joint != null;
        }

        public static T StartAndCommit<T>(Document document, string transactionName, Func<T> action)
        {
            var transaction = new Transaction(document, transactionName);
            transaction.Start();
            T result = action();
            transaction.Commit();
            return result;
        }
    }

    public static class ElementExtensions
    {
        public static T To<T>(this Element element) where T : Element { return element as T; }
    }
}

namespace RvtDwgAddon.Materials
{
    public class MaterialRepositoryContext
    {
        static readonly MaterialRepositoryContext _instance = new MaterialRepositoryContext();

        public static MaterialRepositoryContext Instance { get { return _instance; } }

        // The stand-in engine keeps no material library, so there is nothing to build or destroy.
        public void BuildRepository() { }

        public void DistroyRepository() { }
    }
}

namespace RvtDwgAddon.Properties
{
    public static class Resources
    {
        public static string RvtExtWarning_TaskDlgTitle { get { return "Steel connections"; } }
    }
}
