/*
 * Checks the add-in's startup and shutdown through AddInHost objects that each test makes and
 * disposes itself. The first test checks what startup registers (servers, provider, command
 * binding, a hidden ribbon panel, a status event on view activation) and that none of it acts
 * after shutdown. The second checks that the idling handler asks to be raised again only while a
 * document has a change to sync.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using RvtSteelConnectionsUI.Commands;
using Xunit;

namespace RvtSteelConnectionsUI.Tests
{
    public class HostTests
    {
        [Fact]
        public void StartupRegistersTheAddInAndShutdownTakesItsHooksAway()
        {
            // The Steel tab and its panel must be in the ribbon before startup, since the test
            // expects the add-in to hide this panel.
            var steelTab = new RibbonTab("Steel");
            steelTab.Panels.Add(new RibbonPanel("ext_entity_esf_settings"));
            UIFramework.RevitRibbonControl.RibbonControl.Tabs.Add(steelTab);
            var saveAs = RevitCommandId.LookupCommandId(ExtCommands.SaveAsSteelDwgCommandName);
            int statusChanges = 0;
            // Counts DocStatusChanged events; one view activation while started should give
            // exactly one.
            SteelConnection.DocumentStatusChanged onStatusChanged = e => statusChanges++;
            SteelConnection.DocStatusChanged += onStatusChanged;

            var host = new AddInHost();
            var model = new SteelModel(new Units(UnitSystem.Metric));
            host.Application.Documents.Insert(model.Document);

            Assert.IsType<ModifyConnectionParametersServer>(AddInHost.ActiveServer<IExternalServer>(ExternalServices.BuiltInExternalServices.ModifyConnectionParametersService));
            Assert.IsType<ConnectionTypeChangedServer>(AddInHost.ActiveServer<IExternalServer>(ExternalServices.BuiltInExternalServices.ConnectionTypeChangedService));
            Assert.IsType<StructuralConnectionsProvider>(StructuralConnectionsProviders.Provider);
            Assert.True(host.Host.HasAddInCommandBinding(saveAs));
            Assert.False(steelTab.FindPanel("ext_entity_esf_settings").IsVisible);
            host.Host.ActivateView(model.Document);
            Assert.Equal(1, statusChanges);

            // After shutdown a changed beam and a new view activation would raise idling work and
            // a status event if any hook were still registered.
            host.Dispose();
            model.Attachments.ElementChanged(model.Beam.Id);
            host.Host.ActivateView(model.Document);
            // Unsubscribing before the asserts keeps the static event from holding this handler
            // when an assert fails.
            SteelConnection.DocStatusChanged -= onStatusChanged;

            Assert.False(host.Host.HasAddInCommandBinding(saveAs));
            // False although the beam changed after shutdown, so nothing is left to ask for more
            // idling.
            Assert.False(host.Host.RaiseIdling());
            Assert.Equal(1, statusChanges);
        }

        [Fact]
        public void IdlingAsksToBeRaisedAgainOnlyWhileADocumentNeedsASync()
        {
            using (var host = new AddInHost())
            {
                var model = new SteelModel(new Units(UnitSystem.Metric));
                host.Application.Documents.Insert(new Document("No steel", new Units(UnitSystem.Metric)));
                host.Application.Documents.Insert(model.Document);
                // A document without steel attachments and a steel document with no change both
                // give false.
                Assert.False(host.Host.RaiseIdling());

                model.Attachments.ElementChanged(model.Beam.Id);
                // One change asks for exactly one more idling call; the sync then leaves nothing
                // pending, so the next call gives false.
                Assert.True(host.Host.RaiseIdling());
                Assert.False(host.Host.RaiseIdling());
            }
        }
    }
}
