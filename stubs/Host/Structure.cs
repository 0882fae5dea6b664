// Stand-in for the CAD host's structural connection API (Autodesk.Revit.DB.Structure): the
// connection element, the three services and the provider that add-ins plug into, and their data.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.UI;

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>
    /// Revit's StructuralType also has NonStructural, Footing and UnknownFraming; this stub has
    /// only the three member kinds.
    /// </summary>
    public enum StructuralType { Beam, Column, Brace }

    public enum ConnectedElementOrder { BaseFirst, AnyOrder }

    /// <summary>The host's code-checking status of a connection.</summary>
    public enum StructuralConnectionCodeCheckingStatus { NotCalculated = 0, OkValues = 1, ValuesNotOk = 2 }

    public class StructuralConnectionHandler : Element
    {
        readonly List<ElementId> _connectedElementIds;

        public StructuralConnectionHandler(Guid connectionTypeGuid, IEnumerable<ElementId> connectedElementIds)
        {
            ConnectionTypeGuid = connectionTypeGuid;
            _connectedElementIds = new List<ElementId>(connectedElementIds);
        }

        /// <summary>The type of the connection, as the connections provider offers it.</summary>
        public Guid ConnectionTypeGuid { get; set; }

        public StructuralConnectionCodeCheckingStatus CodeCheckingStatus { get; set; }

        public IList<ElementId> GetConnectedElementIds() { return new List<ElementId>(_connectedElementIds); }
    }

    public class ConnectionTypeChangedServiceData
    {
        public ConnectionTypeChangedServiceData(Document document, ElementId connectionId)
        {
            Document = document;
            ConnectionId = connectionId;
        }

        public Document Document { get; private set; }
        public ElementId ConnectionId { get; private set; }
    }

    public interface IConnectionTypeChangedServer : IExternalServer
    {
        bool ConnectionTypeChanged(ConnectionTypeChangedServiceData data);
    }

    /// <summary>What the user picked to edit: a connection element, or a member inside it.</summary>
    public class ConnectionSelectionInfo
    {
        public ConnectionSelectionInfo(ElementId elementId, Guid guid)
        {
            ElementId = elementId;
            GUID = guid;
        }

        public ElementId ElementId { get; private set; }
        public Guid GUID { get; private set; }
    }

    public class ModifyConnectionParametersServiceData
    {
        public ModifyConnectionParametersServiceData(Document document, ConnectionSelectionInfo connectionInfo, ModelessUIManager modelessManager)
        {
            Document = document;
            ConnectionInfo = connectionInfo;
            ModelessManager = modelessManager;
        }

        public Document Document { get; private set; }
        public ConnectionSelectionInfo ConnectionInfo { get; private set; }
        public ModelessUIManager ModelessManager { get; private set; }
    }

    public interface IModifyConnectionParametersServer : IExternalServer
    {
        bool ModifyConnectionParameters(ModifyConnectionParametersServiceData data);
    }

    public class StructuralConnectionsProviderData
    {
        readonly List<Guid> _typeGuids = new List<Guid>();

        public StructuralConnectionsProviderData(Document document, ElementId connectionId)
        {
            Document = document;
            ConnectionId = connectionId;
        }

        public Document Document { get; private set; }
        public ElementId ConnectionId { get; private set; }

        public void AddConnectionTypeGuid(Guid typeGuid)
        {
            if (!_typeGuids.Contains(typeGuid))
                _typeGuids.Add(typeGuid);
        }

        public IList<Guid> GetConnectionTypeGuids() { return _typeGuids.AsReadOnly(); }
    }

    public class StructuralConnectionTypeInfoData
    {
        public StructuralConnectionTypeInfoData(Guid connectionTypeGuid) { ConnectionTypeGuid = connectionTypeGuid; }

        public Guid ConnectionTypeGuid { get; private set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public ConnectedElementOrder Order { get; set; }
        public bool CodeChecking { get; set; }
        public string ConnectionGroup { get; set; }

        // The images are WPF bitmaps; they are kept as object so that this class loads without WPF.
        object _previewImage;
        object _detailedPreviewImage;

        public void SetPreviewImage(System.Windows.Media.Imaging.BitmapImage image) { _previewImage = image; }

        public void SetDetailedPreviewImage(System.Windows.Media.Imaging.BitmapImage image) { _detailedPreviewImage = image; }
    }

    public interface IStructuralConnectionsProvider
    {
        bool GetAvailableConnectionTypes(StructuralConnectionsProviderData data);
        bool GetTypeInfo(StructuralConnectionTypeInfoData data);
        bool GetTypeCodeCheckingStatus(StructuralConnectionTypeInfoData data);
    }

    /// <summary>Where an add-in hands the host its connections provider.</summary>
    public static class StructuralConnectionsProviders
    {
        public static IStructuralConnectionsProvider Provider { get; private set; }

        public static void Register(IStructuralConnectionsProvider provider)
        {
            if (provider == null)
                throw new ArgumentNullException("provider");
            Provider = provider;
        }
    }
}
