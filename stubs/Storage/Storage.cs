// Stand-in for the connection storage library (RvtSteelConnectionsDB): the parameter sets stored on
// each connection element, one per parameter type, under the header that the schema map gives.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.SteelConnections;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace RvtSteelConnectionsDB
{
    public enum SteelConnectionParametersType { Joint, Design }

    public class SteelConnectionParameters
    {
        public SteelConnectionParameters() { Filer = new MemoryFiler(); }

        public string HeaderName { get; set; }
        public MemoryFiler Filer { get; set; }
    }

    public static class SteelConnectionExtensibleStorage
    {
        static readonly ConditionalWeakTable<Element, Dictionary<SteelConnectionParametersType, SteelConnectionParameters>> _storage =
            new ConditionalWeakTable<Element, Dictionary<SteelConnectionParametersType, SteelConnectionParameters>>();

        /// <summary>The header under which each parameter type is stored.</summary>
        public static readonly Dictionary<SteelConnectionParametersType, string> SchemaMap = new Dictionary<SteelConnectionParametersType, string>
        {
            { SteelConnectionParametersType.Joint, "SteelConnectionJoint" },
            { SteelConnectionParametersType.Design, "SteelConnectionDesign" },
        };

        public static SteelConnectionParameters ReadParameters(Document document, StructuralConnectionHandler connection, SteelConnectionParametersType type)
        {
            SteelConnectionParameters parameters;
            return Sets(connection).TryGetValue(type, out parameters) ? parameters : null;
        }

        /// <summary>
        /// Replaces the connection's parameter sets by the defaults of its type, one set per
        /// parameter type that the joint has defaults for.
        /// </summary>
        public static void CreateParameters(Document document, ASConnectionCreator creator, ref StructuralConnectionHandler connection)
        {
            var sets = Sets(connection);
            sets.Clear();
            var type = ConnectionTypesContainer.GetConnectionByType(connection.ConnectionTypeGuid);
            if (type == null)
                return;
            foreach (var header in SchemaMap)
            {
                var filer = creator.GetDefaultParameters(type.RunName, header.Key.ToString());
                if (filer.GetItems().Any())
                    sets.Add(header.Key, new SteelConnectionParameters { HeaderName = header.Value, Filer = filer });
            }
        }

        /// <summary>Stores the journaled sets on the connection, each under the type of its header.</summary>
        public static void UpdateParameters_Journaling(Document document, ref StructuralConnectionHandler connection, List<SteelConnectionParameters> parameters)
        {
            var sets = Sets(connection);
            foreach (var set in parameters)
                sets[SchemaMap.First(p => p.Value == set.HeaderName).Key] = set;
        }

        static Dictionary<SteelConnectionParametersType, SteelConnectionParameters> Sets(Element connection)
        {
            return _storage.GetOrCreateValue(connection);
        }
    }
}
