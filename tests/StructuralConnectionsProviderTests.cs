/*
 * Checks the structural connections provider that the add-in registers, while the AddInHost
 * fixture keeps it started. The types offered depend on the element: a connection between a column
 * and a beam gets ClipAngle and EndPlate, the invalid id gets all four types, a member gets none
 * with a failed call, and a connection to an element that is no member gets none with a successful
 * call. The code-checking status of a type comes from its palette item.
 */
using System;
using Autodesk.AdvanceSteel.SteelConnections;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Xunit;

namespace RvtSteelConnectionsUI.Tests
{
    public class StructuralConnectionsProviderTests : IClassFixture<AddInHost>
    {
        static IStructuralConnectionsProvider Provider
        {
            get { return StructuralConnectionsProviders.Provider; }
        }

        static Guid TypeOf(string runName)
        {
            return ConnectionTypesContainer.GetStructuralConnectionData(runName).TypeId;
        }

        [Fact]
        public void TheTypesOfferedFitTheConnectionsMembers()
        {
            var model = new SteelModel(new Units(UnitSystem.Metric));
            var data = new StructuralConnectionsProviderData(model.Document, model.Connection.Id);
            Assert.True(Provider.GetAvailableConnectionTypes(data));
            // The two types come back in this order.
            Assert.Equal(new[] { TypeOf("ClipAngle"), TypeOf("EndPlate") }, data.GetConnectionTypeGuids());
        }

        [Fact]
        public void TheInvalidIdOffersEveryTypeAndOtherElementsOfferNone()
        {
            var model = new SteelModel(new Units(UnitSystem.Metric));
            var all = new StructuralConnectionsProviderData(model.Document, ElementId.InvalidElementId);
            Assert.True(Provider.GetAvailableConnectionTypes(all));
            // All four types, in this order, for the invalid id.
            Assert.Equal(new[] { TypeOf("BasePlate"), TypeOf("ClipAngle"), TypeOf("EndPlate"), TypeOf("ShearPlate") }, all.GetConnectionTypeGuids());

            var member = new StructuralConnectionsProviderData(model.Document, model.Beam.Id);
            // A beam is no connection, so the call fails and lists nothing.
            Assert.False(Provider.GetAvailableConnectionTypes(member));
            Assert.Empty(member.GetConnectionTypeGuids());

            // A connected element that is no structural member stops the scan: success, but no types.
            var odd = model.Document.AddElement(new StructuralConnectionHandler(TypeOf("ClipAngle"), new[] { model.Beam.Id, model.Connection.Id }));
            var oddData = new StructuralConnectionsProviderData(model.Document, odd.Id);
            Assert.True(Provider.GetAvailableConnectionTypes(oddData));
            Assert.Empty(oddData.GetConnectionTypeGuids());
        }

        [Fact]
        public void CodeCheckingStatusComesFromThePaletteItemOfTheType()
        {
            // Only ClipAngle is marked as having a code check engine.
            ConnectionTypesContainer.GetStructuralConnectionData("ClipAngle").HasCodeCheckEngine = true;
            var clipAngle = new StructuralConnectionTypeInfoData(TypeOf("ClipAngle"));
            var endPlate = new StructuralConnectionTypeInfoData(TypeOf("EndPlate"));
            var unknown = new StructuralConnectionTypeInfoData(Guid.NewGuid());
            var empty = new StructuralConnectionTypeInfoData(Guid.Empty);

            Assert.True(Provider.GetTypeCodeCheckingStatus(clipAngle));
            Assert.True(clipAngle.CodeChecking);
            // A known type without an engine gives a successful call and CodeChecking false.
            Assert.True(Provider.GetTypeCodeCheckingStatus(endPlate));
            Assert.False(endPlate.CodeChecking);
            // An unknown type id fails the call, while Guid.Empty succeeds and leaves CodeChecking
            // false.
            Assert.False(Provider.GetTypeCodeCheckingStatus(unknown));
            Assert.True(Provider.GetTypeCodeCheckingStatus(empty));
            Assert.False(empty.CodeChecking);
        }
    }
}
