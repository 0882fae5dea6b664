// Stand-in for the steel engine's model (Autodesk.AdvanceSteel CADAccess, ConstructionTypes,
// StructuralAnalysis, Geometry, CADLink.Database and DocumentManagement namespaces): the engine keeps
// its filer objects by handle; a joint keeps its parameters, its design module data and efforts.
// It creates no native windows, so it hands out no parameter or design pages.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.StructuralAnalysis;

namespace Autodesk.AdvanceSteel.Geometry
{
    public class Matrix3d
    {
        public Matrix3d(double[] values) { Values = (double[])values.Clone(); }

        public double[] Values { get; private set; }
    }
}

namespace Autodesk.AdvanceSteel.CADAccess
{
    public interface IFiler
    {
        object ReadItem(string name);
        void WriteItem(object value, string name);
    }

    /// <summary>A filer in memory that also remembers which items changed since it was cleared.</summary>
    public class MemoryFiler : IFiler
    {
        readonly Dictionary<string, object> _items = new Dictionary<string, object>();
        readonly HashSet<string> _changes = new HashSet<string>();

        public object ReadItem(string name)
        {
            object value;
            return _items.TryGetValue(name, out value) ? value : null;
        }

        public void WriteItem(object value, string name)
        {
            _items[name] = value;
            _changes.Add(name);
        }

        public IEnumerable<KeyValuePair<string, object>> GetItems() { return _items.ToList(); }

        public Dictionary<string, object> GetChanges() { return _changes.ToDictionary(n => n, n => _items[n]); }

        public void ClearChanges() { _changes.Clear(); }
    }

    public class FilerObject
    {
        public enum eObjectType { kBeam, kConConcreteBase, kUserAutoConstructionObject }

        static readonly Dictionary<string, FilerObject> _objects = new Dictionary<string, FilerObject>();
        static int _nextHandle = 0x100;

        public FilerObject(eObjectType type) { Type = type; }

        public eObjectType Type { get; private set; }
        public string Handle { get; private set; }
        public Guid UniqueId { get; private set; }

        /// <summary>True once a property of the object was written since it was added.</summary>
        public bool IsModified { get; protected set; }

        /// <summary>Adds the object to the engine's model, which gives it a handle and a unique id.</summary>
        public void AddToDb()
        {
            Handle = (_nextHandle++).ToString("X");
            UniqueId = Guid.NewGuid();
            _objects.Add(Handle, this);
        }

        public virtual bool IsKindOf(eObjectType type) { return type == Type; }

        public static FilerObject GetFilerObjectByHandle(string handle)
        {
            FilerObject obj;
            return handle != null && _objects.TryGetValue(handle, out obj) ? obj : null;
        }

        internal static FilerObject GetFilerObjectByUniqueId(Guid uid)
        {
            return _objects.Values.FirstOrDefault(o => o.UniqueId == uid);
        }

        internal static IEnumerable<FilerObject> AllObjects { get { return _objects.Values; } }
    }
}

namespace Autodesk.AdvanceSteel.StructuralAnalysis
{
    /// <summary>Forces and moments at one end of a member.</summary>
    public class Effort
    {
        public Effort(double fx, double fy, double fz, double mx, double my, double mz)
        {
            Fx = fx; Fy = fy; Fz = fz; Mx = mx; My = my; Mz = mz;
        }

        public double Fx { get; private set; }
        public double Fy { get; private set; }
        public double Fz { get; private set; }
        public double Mx { get; private set; }
        public double My { get; private set; }
        public double Mz { get; private set; }
    }

    /// <summary>What the design engine calls back into while it checks a joint.</summary>
    public interface IStressModuleJoint
    {
        IEnumerable<FilerObject> InputObjects { get; }
        IEnumerable<FilerObject> CreatedObjects { get; }
        string JointName { get; }
        bool UseDetailedTorsors { get; }
        object getNSAModuleSpecificData(string strModuleNormId, string strDataId);
        int setNSAModuleSpecificData(string strModuleNormId, string strDataId, object data);
        object getRuleParameterValue(string strParamName);
        Effort[] GetNSAModuleEfforts(string moduleId, string standardId);
        void ReplaceNSAModuleEfforts(string moduleId, string standardId, Effort[] efforts);
        int GetNodeEffortSetsLengthAtId(string strNodeInputObjectId);
        Effort GetNodeEffortSetAtId(string strNodeInputObjectId, int effortSetIndex);
        int GetNodeInputObjectIds(FilerObject nodeInputObject, ref string strNodeInputObjectId1, ref string strNodeInputObjectId2);
    }
}

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
    /// <summary>A concrete object that the host owns; the engine keeps its coordinate system.</summary>
    public class ExternalConElement : FilerObject
    {
        Geometry.Matrix3d _cs;

        public ExternalConElement(Geometry.Matrix3d cs) : base(eObjectType.kConConcreteBase) { _cs = cs; }

        public Geometry.Matrix3d CS
        {
            get { return _cs; }
            set { _cs = value; IsModified = true; }
        }
    }

    /// <summary>A joint: its rule run name, its members, its parameters and its design data.</summary>
    public class UserAutoConstructionObject : FilerObject
    {
        public enum NodeStatus { NSS_NONE, NSS_OK, NSS_NOK }

        readonly MemoryFiler _parameters = new MemoryFiler();
        readonly Dictionary<string, MemoryFiler> _moduleData = new Dictionary<string, MemoryFiler>();
        readonly Dictionary<string, Effort[]> _efforts = new Dictionary<string, Effort[]>();

        public UserAutoConstructionObject(string runName, IEnumerable<FilerObject> inputObjects)
            : base(eObjectType.kUserAutoConstructionObject)
        {
            NewRuleTypeRunName = runName;
            InputObjects = inputObjects.ToList();
            CreatedObjects = new List<FilerObject>();
        }

        public string NewRuleTypeRunName { get; private set; }
        public List<FilerObject> InputObjects { get; private set; }
        public List<FilerObject> CreatedObjects { get; private set; }
        public string NSAModuleName { get; set; }
        public string NSAModuleStandard { get; set; }
        public string NSAModuleInternalName { get; set; }
        public bool UseDetailedTorsors { get; set; }

        /// <summary>
        /// Runs the joint: its design data for the current module and standard exists from then on,
        /// and its created objects are added to the model.
        /// </summary>
        public void Run(IEnumerable<FilerObject> createdObjects)
        {
            var section = NSAModuleName + NSAModuleStandard;
            if (!_moduleData.ContainsKey(section))
                _moduleData.Add(section, new MemoryFiler());
            foreach (var obj in createdObjects)
            {
                obj.AddToDb();
                CreatedObjects.Add(obj);
            }
        }

        /// <summary>The joint's parameters.</summary>
        public IFiler Save() { return _parameters; }

        /// <summary>The design data of a module section, or null before the joint has run with it.</summary>
        public IFiler SaveNSAModuleFiler(string section)
        {
            MemoryFiler filer;
            return _moduleData.TryGetValue(section, out filer) ? filer : null;
        }

        public Effort[] GetNSAModuleEfforts(string moduleId, string standardId)
        {
            Effort[] efforts;
            return _efforts.TryGetValue(moduleId + standardId, out efforts) ? efforts : new Effort[0];
        }

        public void SetNSAModuleEfforts(string moduleId, string standardId, Effort[] efforts)
        {
            _efforts[moduleId + standardId] = efforts;
        }

        /// <summary>Display name to internal name of each design module of this joint's command.</summary>
        public void GetAvailableDesignModules(ref Dictionary<string, string> modules, ref string errorDescription)
        {
            var item = SteelConnections.ConnectionTypesContainer.GetStructuralConnectionData(NewRuleTypeRunName);
            if (item == null)
            {
                errorDescription = "Unknown joint " + NewRuleTypeRunName;
                modules = new Dictionary<string, string>();
                return;
            }
            modules = CADLink.Database.DatabaseAccess.GetDesignModules(item.Command);
        }

        public string GetLastReportFilename(bool shortReport = true)
        {
            return System.IO.Path.Combine(System.IO.Path.GetTempPath(), Handle + (shortReport ? "_short.txt" : ".txt"));
        }

        /// <summary>No native windows exist in this stand-in, so there are no pages to hand out.</summary>
        public void GetConnectionPages(out IntPtr[] pages, out string[] names)
        {
            pages = new IntPtr[0];
            names = new string[0];
        }

        /// <summary>No native windows exist in this stand-in, so there are no pages to hand out.</summary>
        public void GetConnectionDesignPages(IStressModuleJoint joint, out IntPtr[] pages, out string[] names)
        {
            pages = new IntPtr[0];
            names = new string[0];
        }
    }
}

namespace Autodesk.AdvanceSteel.DocumentManagement
{
    public class Database : IDisposable
    {
        public DotNetRoots.Units.UnitsSet Units { get; set; }

        public void Dispose() { }
    }

    public class Document
    {
        readonly Database _database = new Database();

        public Database CurrentDatabase { get { return _database; } }
    }

    public static class DocumentManager
    {
        static readonly Document _current = new Document();

        public static Document GetCurrentDocument() { return _current; }
    }
}
