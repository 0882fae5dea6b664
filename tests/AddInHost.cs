/*
 * Gives the add-in tests a started host and a small steel model to work on. AddInHost initializes
 * the steel engine, wraps an Application in a UIApplication and a UIControlledApplication, and
 * starts the add-ins listed in the manifest next to the test assembly; Dispose shuts them down
 * again, so a class fixture shares one started add-in across a test class. SteelModel builds a
 * document with a column, a beam and a connection between them, creates two engine objects and a
 * joint over them, and links each host element id to its engine object. Parallel test runs are
 * switched off for the assembly because the tests share static state such as the engine singleton,
 * the external service registry and the parameter storage table.
 */
using System;
using System.IO;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using RvtDwgAddon;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RvtSteelConnectionsUI.Tests
{
    /// <summary>
    /// The host's part: starts the add-in from its manifest, as the host does, and builds small
    /// steel models. The add-in is shut down again when the tests that share it are done.
    /// </summary>
    public class AddInHost : IDisposable
    {
        public readonly Autodesk.Revit.ApplicationServices.Application Application = new Autodesk.Revit.ApplicationServices.Application();
        public readonly UIApplication UIApplication;
        public readonly UIControlledApplication Host;

        public AddInHost()
        {
            Autodesk.AdvanceSteel.SteelConnections.ASInitializer.Instance.InitializeAS();
            UIApplication = new UIApplication(Application);
            Host = new UIControlledApplication(UIApplication);
            // The manifest is resolved against the test output folder, so the .addin file has to
            // be copied there for startup to find it.
            Host.StartAddIns(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RvtSteelConnectionsUI.addin"));
        }

        public void Dispose() { Host.ShutdownAddIns(); }

        /// <summary>
        /// Casts the service to SingleServerService, so it throws for a service of any other kind;
        /// the `as` gives null when the active server is not a T.
        /// </summary>
        public static T ActiveServer<T>(ExternalServiceId serviceId) where T : class
        {
            var service = (SingleServerService)ExternalServiceRegistry.GetService(serviceId);
            return service.GetServer(service.GetActiveServerId()) as T;
        }
    }

    /// <summary>A document with a column, a beam and a connection between them, linked to a joint.</summary>
    public class SteelModel
    {
        public readonly Document Document;
        public readonly FamilyInstance Column, Beam;
        public readonly StructuralConnectionHandler Connection;
        public readonly SteelAttDocument Attachments;
        public readonly FilerObject ColumnObject = new FilerObject(FilerObject.eObjectType.kBeam), BeamObject = new FilerObject(FilerObject.eObjectType.kBeam);
        public readonly UserAutoConstructionObject Joint;

        /// <summary>
        /// The same run name picks the host connection type and names the engine joint, so both
        /// sides describe one kind of connection.
        /// </summary>
        public SteelModel(Units units, string runName = "ClipAngle")
        {
            // Initializing here too lets a model be built in tests that start no AddInHost.
            Autodesk.AdvanceSteel.SteelConnections.ASInitializer.Instance.InitializeAS();
            Document = new Document("Frame", units);
            Column = Document.AddElement(new FamilyInstance(StructuralType.Column));
            Beam = Document.AddElement(new FamilyInstance(StructuralType.Beam));
            var type = Autodesk.AdvanceSteel.SteelConnections.ConnectionTypesContainer.GetStructuralConnectionData(runName);
            Connection = Document.AddElement(new StructuralConnectionHandler(type.TypeId, new[] { Column.Id, Beam.Id }));
            Attachments = SteelModelManager.Instance.Attach(Document, "Frame", Path.Combine(Path.GetTempPath(), "Frame.dwg"));
            // Both engine objects go into the database before the joint is made over them as its
            // inputs.
            ColumnObject.AddToDb();
            BeamObject.AddToDb();
            Joint = new UserAutoConstructionObject(runName, new[] { ColumnObject, BeamObject });
            Joint.AddToDb();
            // These links let code that has a host element id find its engine object, and the
            // reverse, as the node input id test relies on.
            Attachments.RevitLink.Link(Column.Id, ColumnObject);
            Attachments.RevitLink.Link(Beam.Id, BeamObject);
            Attachments.RevitLink.Link(Connection.Id, Joint);
        }
    }
}
