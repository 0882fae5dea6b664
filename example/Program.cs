// A short host for the add-in, built on the stand-ins of stubs/: it loads the add-in from its
// manifest as the CAD host does, opens a small steel model and uses what the add-in registered.
using System;
using System.IO;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.SteelConnections;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using RvtDwgAddon;
using RvtSteelConnectionsDB;

namespace SteelConnectionsHost
{
    /// <summary>
    /// Runs the add-in end to end. It starts the add-in from its manifest, builds a small linked
    /// model, calls each service the add-in registered, then shuts it down and checks idling again.
    /// </summary>
    static class Program
    {
        static int Main()
        {
            var application = new Autodesk.Revit.ApplicationServices.Application();
            var uiApplication = new UIApplication(application);
            var host = new UIControlledApplication(uiApplication);

            // The host's ribbon, with the steel settings panel that the add-in hides.
            var steelTab = new RibbonTab("Steel");
            steelTab.Panels.Add(new RibbonPanel("ext_entity_esf_settings"));
            // The tab is on the ribbon before StartAddIns runs, so the visibility printed
            // afterwards shows what startup did to the panel.
            UIFramework.RevitRibbonControl.RibbonControl.Tabs.Add(steelTab);

            // The manifest is looked for beside the executable, not in the current directory.
            var manifest = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RvtSteelConnectionsUI.addin");
            var started = host.StartAddIns(manifest);
            Console.WriteLine("Started from the manifest: " + string.Join(", ", started.Select(a => a.GetType().FullName)));
            Console.WriteLine("Steel settings panel visible: " + steelTab.FindPanel("ext_entity_esf_settings").IsVisible);

            // A document with metric units: a column, a beam and one connection between them,
            // linked to an engine joint.
            var doc = new Document("Frame", new Units(UnitSystem.Metric));
            application.Documents.Insert(doc);
            uiApplication.ActiveUIDocument = new UIDocument(doc);
            var column = doc.AddElement(new FamilyInstance(StructuralType.Column));
            var beam = doc.AddElement(new FamilyInstance(StructuralType.Beam));
            var connection = doc.AddElement(new StructuralConnectionHandler(Guid.Empty, new[] { column.Id, beam.Id }));
            // Attach keys the steel model by document and replaces any earlier attachment. It also
            // subscribes to DocumentChanged so each change is forwarded to the UI proxy.
            var attachments = SteelModelManager.Instance.Attach(doc, "Frame", Path.Combine(Path.GetTempPath(), "Frame.dwg"));
            // Both engine objects are of kind kBeam, the column included.
            var columnObject = new FilerObject(FilerObject.eObjectType.kBeam);
            var beamObject = new FilerObject(FilerObject.eObjectType.kBeam);
            columnObject.AddToDb();
            beamObject.AddToDb();
            var joint = new UserAutoConstructionObject("ClipAngle", new[] { columnObject, beamObject });
            joint.AddToDb();
            // Each host id is mapped to an engine handle. The connection maps to the joint, which
            // is how a handle lookup on the connection id finds the joint's pages.
            attachments.RevitLink.Link(column.Id, columnObject);
            attachments.RevitLink.Link(beam.Id, beamObject);
            attachments.RevitLink.Link(connection.Id, joint);

            var providerData = new StructuralConnectionsProviderData(doc, connection.Id);
            StructuralConnectionsProviders.Provider.GetAvailableConnectionTypes(providerData);
            Console.WriteLine("Connection types for a column and a beam:");
            // Each offered type Guid is looked up in ConnectionTypesContainer to print its
            // description.
            foreach (var typeId in providerData.GetConnectionTypeGuids())
                Console.WriteLine("  " + typeId + " " + ConnectionTypesContainer.GetConnectionByType(typeId).Description);

            // First throws when the provider offered no type for this pair of members.
            connection.ConnectionTypeGuid = providerData.GetConnectionTypeGuids().First();
            var typeChanged = GetActiveServer<IConnectionTypeChangedServer>(ExternalServices.BuiltInExternalServices.ConnectionTypeChangedService);
            typeChanged.ConnectionTypeChanged(new ConnectionTypeChangedServiceData(doc, connection.Id));
            Console.WriteLine("Parameter sets stored on the connection after its type changed:");
            foreach (SteelConnectionParametersType type in Enum.GetValues(typeof(SteelConnectionParametersType)))
            {
                // ReadParameters gives null for a set not stored on the connection, and those sets
                // are skipped.
                var parameters = SteelConnectionExtensibleStorage.ReadParameters(doc, connection, type);
                if (parameters != null)
                    Console.WriteLine("  " + parameters.HeaderName + ": " + string.Join(", ", parameters.Filer.GetItems().Select(i => i.Key + "=" + i.Value)));
            }

            // One id is queued. Each idle sync dequeues one, so the first idle pass consumes it
            // and the second finds the queue empty.
            attachments.ElementChanged(beam.Id);
            Console.WriteLine("Idling with a pending model change; raised again: " + host.RaiseIdling());
            Console.WriteLine("Idling with nothing pending; raised again: " + host.RaiseIdling());

            var anchors = RvtSteelConnectionsUI.AdvSteelAddin.Instance.GetContentProvider().getListValues("", "AstorBase.AnchorsName");
            Console.WriteLine("Lookup list AstorBase.AnchorsName:");
            foreach (var anchor in anchors)
                Console.WriteLine("  " + anchor.Key + ": " + anchor.Value);

            var modify = GetActiveServer<IModifyConnectionParametersServer>(ExternalServices.BuiltInExternalServices.ModifyConnectionParametersService);
            try
            {
                // The selection carries Guid.Empty as its second value.
                bool result = modify.ModifyConnectionParameters(new ModifyConnectionParametersServiceData(doc, new ConnectionSelectionInfo(connection.Id, Guid.Empty), new ModelessUIManager()));
                Console.WriteLine("Modify connection parameters returned " + result);
            }
            catch (Exception e)
            {
                Console.WriteLine("Modify connection parameters: the connection dialog is WPF, whose types cannot load here (" + e.GetType().Name + ")");
            }

            host.ShutdownAddIns();
            // A change is queued again after shutdown to show whether idling still reaches the
            // add-in.
            attachments.ElementChanged(column.Id);
            Console.WriteLine("Shut down; idling with a pending model change raised again: " + host.RaiseIdling());
            return 0;
        }

        /// <summary>
        /// The cast throws when the service is not a SingleServerService. The as cast gives null
        /// when the active server does not implement T, and the caller then fails on first use.
        /// </summary>
        static T GetActiveServer<T>(ExternalServiceId serviceId) where T : class
        {
            var service = (SingleServerService)ExternalServiceRegistry.GetService(serviceId);
            return service.GetServer(service.GetActiveServerId()) as T;
        }
    }
}
