/*
 * Checks the server that the add-in registers for the built-in connection-type-changed service,
 * reached as the active server while the AddInHost fixture keeps the add-in started. The first
 * test shows that a type change rebuilds the connection's stored parameter sets from the new
 * type's defaults, with lengths in the units the document has at the time of the call. The second
 * shows that ids which are no connection are accepted and leave the storage empty.
 */
using System.Linq;
using Autodesk.AdvanceSteel.SteelConnections;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.DB.Structure;
using RvtSteelConnectionsDB;
using Xunit;

namespace RvtSteelConnectionsUI.Tests
{
    public class ConnectionTypeChangedTests : IClassFixture<AddInHost>
    {
        static IConnectionTypeChangedServer Server
        {
            get { return AddInHost.ActiveServer<IConnectionTypeChangedServer>(ExternalServices.BuiltInExternalServices.ConnectionTypeChangedService); }
        }

        [Fact]
        public void ParametersAreRebuiltForTheNewTypeInTheDocumentsUnits()
        {
            var model = new SteelModel(new Units(UnitSystem.Metric), "EndPlate");
            Assert.True(Server.ConnectionTypeChanged(new ConnectionTypeChangedServiceData(model.Document, model.Connection.Id)));
            // The EndPlate joint set is read back first, to show what the later change must
            // replace.
            Assert.Equal(20.0, SteelConnectionExtensibleStorage.ReadParameters(model.Document, model.Connection, SteelConnectionParametersType.Joint).Filer.ReadItem("PlateThickness"));

            // Both the type and the length unit change before the second call, so the result shows
            // that each call reads them afresh.
            model.Connection.ConnectionTypeGuid = ConnectionTypesContainer.GetStructuralConnectionData("ClipAngle").TypeId;
            model.Document.GetUnits().SetFormatOptions(UnitType.UT_Length, new FormatOptions(DisplayUnitType.DUT_DECIMAL_INCHES, 0.01));
            Assert.True(Server.ConnectionTypeChanged(new ConnectionTypeChangedServiceData(model.Document, model.Connection.Id)));

            var joint = SteelConnectionExtensibleStorage.ReadParameters(model.Document, model.Connection, SteelConnectionParametersType.Joint);
            // Only ClipAngle's items remain, in this order; CreateParameters clears all sets
            // first, so no EndPlate item survives.
            Assert.Equal(new[] { "AngleSection", "BoltCount", "Gap" }, joint.Filer.GetItems().Select(i => i.Key));
            // ClipAngle's default Gap is 12.7 in a metric document (see JournalingTests), and 12.7
            // / 25.4 = 0.5 inches; the check allows floating rounding to nine decimals.
            Assert.Equal(0.5, (double)joint.Filer.ReadItem("Gap"), 9);
            Assert.Equal(1.1, SteelConnectionExtensibleStorage.ReadParameters(model.Document, model.Connection, SteelConnectionParametersType.Design).Filer.ReadItem("SafetyFactor"));
        }

        [Fact]
        public void AnIdThatIsNoConnectionIsSkippedAndTheCallSucceeds()
        {
            var model = new SteelModel(new Units(UnitSystem.Metric));
            Assert.True(Server.ConnectionTypeChanged(new ConnectionTypeChangedServiceData(model.Document, model.Beam.Id)));
            // Neither the beam nor an id of no element makes the call fail.
            Assert.True(Server.ConnectionTypeChanged(new ConnectionTypeChangedServiceData(model.Document, new ElementId(999))));
            // ReadParameters gives null because no set was ever stored for this connection.
            Assert.Null(SteelConnectionExtensibleStorage.ReadParameters(model.Document, model.Connection, SteelConnectionParametersType.Joint));
        }
    }
}
