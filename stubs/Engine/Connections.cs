// Stand-in for the steel engine's connection services (Autodesk.AdvanceSteel.SteelConnections,
// STUtility and ASSettings): the connection types and joint defaults read from the rule database,
// the joints that fit a set of members, and the machine settings.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.AdvanceSteel.STUtility;
using Autodesk.Revit.DB;

namespace Autodesk.AdvanceSteel.ASSettings
{
    public static class ASSettingsUtils
    {
        public const string ASRegistryPath_MachineEnvironment = "MachineEnvironment";
    }

    public class ASSettingsHandler
    {
        static readonly ASSettingsHandler _instance = new ASSettingsHandler();

        public static ASSettingsHandler Instance { get { return _instance; } }

        /// <summary>The value stored under the path and key, or the default when there is none.</summary>
        public object GetValue(string path, string key, object defaultValue)
        {
            var rows = DatabaseAccess.Query(eDatabase.ASObjectSettings, "select Value from MachineSettings where Path = @p0 and Key = @p1", path, key).Rows;
            return rows.Count > 0 ? rows[0][0] : defaultValue;
        }
    }
}

namespace Autodesk.AdvanceSteel.STUtility
{
    /// <summary>What the engine needs to know of a host member to connect it.</summary>
    public class ObjectData
    {
        public ObjectData(ElementId id, string kind)
        {
            Id = id;
            Kind = kind;
        }

        public ElementId Id { get; private set; }
        public string Kind { get; private set; }
    }

    public static class ObjectDataExtensions
    {
        /// <summary>
        /// The member's data, taken from the cache unless an update is forced; null for an element
        /// that is no structural member.
        /// </summary>
        public static ObjectData GetObjectData(this Element element, Document document, bool forceUpdate, Dictionary<ElementId, ObjectData> cache)
        {
            ObjectData data;
            if (element == null)
                return null;
            if (!forceUpdate && cache != null && cache.TryGetValue(element.Id, out data))
                return data;
            var member = document.GetElement(element.Id) as FamilyInstance;
            data = member == null ? null : new ObjectData(member.Id, member.StructuralType.ToString());
            if (cache != null && data != null)
                cache[element.Id] = data;
            return data;
        }
    }

    public class FeatureFlag
    {
        readonly string _name;

        public FeatureFlag(string name) { _name = name; }

        public bool IsEnabled() { return UIFrameworkServices.DebugModeService.isDebugModeEnabled(_name); }
    }

    public static class FamilyProfile
    {
        public static readonly FeatureFlag UseDynamicProfiles = new FeatureFlag("UseDynamicProfiles");
    }
}

namespace Autodesk.AdvanceSteel.SteelConnections
{
    public class ASInitializer
    {
        static readonly ASInitializer _instance = new ASInitializer();

        public static ASInitializer Instance { get { return _instance; } }

        public void InitializeAS() { DatabaseAccess.Prepare(); }
    }

    public class PaletteItem
    {
        public Guid TypeId { get; set; }
        public string RunName { get; set; }
        public string Description { get; set; }
        public string PreviewText { get; set; }
        public string CategoryName { get; set; }
        public string CategoryImage { get; set; }
        public string Command { get; set; }
        public List<string> Images { get; set; }
        public List<string> PreviewImages { get; set; }
        public bool HasCodeCheckEngine { get; set; }
        internal int MemberCount { get; set; }
        internal string MemberKinds { get; set; }
    }

    /// <summary>The connection types of the rule database, read once; every lookup hands out the same items.</summary>
    public static class ConnectionTypesContainer
    {
        static Dictionary<string, PaletteItem> _types;

        /// <summary>Every type, by its run name in lower case.</summary>
        public static Dictionary<string, PaletteItem> GetStructuralConnectionTypes()
        {
            if (_types == null)
                _types = DatabaseAccess.Query(eDatabase.ASRuleBook, "select * from ConnectionTypes order by ID").AsEnumerable()
                    .Select(r => new PaletteItem
                    {
                        TypeId = new Guid(r["TypeId"].ToString()),
                        RunName = r["RunName"].ToString(),
                        Description = r["Description"].ToString(),
                        PreviewText = r["PreviewText"].ToString(),
                        CategoryName = r["Category"].ToString(),
                        CategoryImage = r["CategoryImage"].ToString(),
                        Command = r["Command"].ToString(),
                        Images = new List<string> { r["Image"].ToString() },
                        PreviewImages = new List<string> { r["PreviewImage"].ToString() },
                        MemberCount = Convert.ToInt32(r["Members"]),
                        MemberKinds = r["MemberKinds"] as string,
                    })
                    .ToDictionary(p => p.RunName.ToLower());
            return new Dictionary<string, PaletteItem>(_types);
        }

        public static PaletteItem GetStructuralConnectionData(string runName)
        {
            PaletteItem item;
            return GetStructuralConnectionTypes().TryGetValue(runName.ToLower(), out item) ? item : null;
        }

        public static PaletteItem GetConnectionByType(Guid typeId)
        {
            return GetStructuralConnectionTypes().Values.FirstOrDefault(p => p.TypeId == typeId);
        }

        public static void GetResourceDlls(ref string resourceDll, ref string previewResourceDll)
        {
            resourceDll = ASSettings.ASSettingsHandler.Instance.GetValue(ASSettings.ASSettingsUtils.ASRegistryPath_MachineEnvironment, "ResourceDll", "").ToString();
            previewResourceDll = ASSettings.ASSettingsHandler.Instance.GetValue(ASSettings.ASSettingsUtils.ASRegistryPath_MachineEnvironment, "PreviewResourceDll", "").ToString();
        }
    }

    public class ASConnectionCreator : IDisposable
    {
        // Millimetres per distance unit, for the joint defaults, which the rule database keeps in mm.
        static readonly Dictionary<Unit.eSystemUnits, double> _millimetres = new Dictionary<Unit.eSystemUnits, double>
        {
            { Unit.eSystemUnits.kDistanceMillimeter, 1 }, { Unit.eSystemUnits.kDistanceCentimeter, 10 },
            { Unit.eSystemUnits.kDistanceDecimeter, 100 }, { Unit.eSystemUnits.kDistanceMeter, 1000 },
            { Unit.eSystemUnits.kDistanceInch, 25.4 }, { Unit.eSystemUnits.kDistanceFeet, 304.8 },
        };

        UnitsSet _units;

        public void SetUnitsManager(UnitsSet units) { _units = units; }

        /// <summary>
        /// The default parameters of one section of a joint, with lengths in the distance unit of
        /// the units set (millimetres without one).
        /// </summary>
        public MemoryFiler GetDefaultParameters(string runName, string section)
        {
            var distance = _units == null ? null : _units.GetUnit(Unit.eUnitType.kDistance);
            double perUnit = distance == null ? 1 : _millimetres[distance.UnitKey];
            var filer = new MemoryFiler();
            foreach (DataRow row in DatabaseAccess.Query(eDatabase.ASRuleBook,
                "select Name, ValueType, Value from JointParameters where RunName = @p0 and Section = @p1 order by ID", runName, section).Rows)
            {
                var text = row["Value"].ToString();
                switch (row["ValueType"].ToString())
                {
                    case "int": filer.WriteItem(int.Parse(text), row["Name"].ToString()); break;
                    case "double": filer.WriteItem(double.Parse(text, System.Globalization.CultureInfo.InvariantCulture), row["Name"].ToString()); break;
                    case "length": filer.WriteItem(double.Parse(text, System.Globalization.CultureInfo.InvariantCulture) / perUnit, row["Name"].ToString()); break;
                    default: filer.WriteItem(text, row["Name"].ToString()); break;
                }
            }
            return filer;
        }

        /// <summary>
        /// Run names of the joints whose member count fits the objects and, where a type lists the
        /// kinds of its members, whose kinds match them in order. Dynamic profiles change nothing
        /// here, since this stand-in reads no profiles.
        /// </summary>
        public static string[] GetAvailableJoints(Document document, bool useDynamicProfiles, List<ObjectData> objects)
        {
            var kinds = string.Join(",", objects.Select(o => o.Kind));
            return ConnectionTypesContainer.GetStructuralConnectionTypes().Values
                .Where(p => p.MemberCount == objects.Count && (string.IsNullOrEmpty(p.MemberKinds) || p.MemberKinds == kinds))
                .Select(p => p.RunName).ToArray();
        }

        public void Dispose() { _units = null; }
    }
}
