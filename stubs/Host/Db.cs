// Stand-in for the CAD host's database API (Autodesk.Revit.DB and its Events, Steel, ExternalService,
// Attributes and ApplicationServices namespaces): a document holds its elements and its units;
// transactions that commit tell the document's listeners which transaction changed it.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.DB
{
    public class ElementId : IEquatable<ElementId>
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);

        public ElementId(int id) { IntegerValue = id; }

        public int IntegerValue { get; private set; }

        public bool Equals(ElementId other) { return !ReferenceEquals(other, null) && other.IntegerValue == IntegerValue; }
        public override bool Equals(object obj) { return Equals(obj as ElementId); }
        public override int GetHashCode() { return IntegerValue; }
        public override string ToString() { return IntegerValue.ToString(); }
        public static bool operator ==(ElementId a, ElementId b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
        public static bool operator !=(ElementId a, ElementId b) { return !(a == b); }
    }

    public class Element
    {
        public ElementId Id { get; internal set; }
        public Document Document { get; internal set; }
    }

    /// <summary>A structural member of the host model (beam, column or brace).</summary>
    public class FamilyInstance : Element
    {
        public FamilyInstance(Structure.StructuralType structuralType) { StructuralType = structuralType; }

        public Structure.StructuralType StructuralType { get; private set; }
    }

    public class Reference
    {
        public Reference(ElementId elementId) { ElementId = elementId; }

        public ElementId ElementId { get; private set; }
    }

    public class XYZ
    {
    }

    public class ElementSet
    {
    }

    public class Document
    {
        readonly Dictionary<ElementId, Element> _elements = new Dictionary<ElementId, Element>();
        readonly Units _units;
        int _nextId = 1;

        public Document(string title, Units units)
        {
            Title = title;
            _units = units;
            IsValidObject = true;
        }

        public string Title { get; private set; }
        public bool IsValidObject { get; private set; }

        /// <summary>Raised when a transaction of this document commits.</summary>
        public event EventHandler<DocumentChangedEventArgs> DocumentChanged;

        /// <summary>Adds the element to the document and gives it the next free id.</summary>
        public T AddElement<T>(T element) where T : Element
        {
            // Elements get their ids here without any open transaction, unlike Revit, which only
            // lets a document change inside a started transaction.
            element.Id = new ElementId(_nextId++);
            element.Document = this;
            _elements.Add(element.Id, element);
            return element;
        }

        public Element GetElement(ElementId id)
        {
            Element element;
            return id != null && _elements.TryGetValue(id, out element) ? element : null;
        }

        public Element GetElement(Reference reference)
        {
            return reference == null ? null : GetElement(reference.ElementId);
        }

        public Units GetUnits() { return _units; }

        /// <summary>
        /// The event is raised per document here, with only the committed transaction's name; Revit
        /// raises DocumentChanged on the application for changes to any open document.
        /// </summary>
        internal void OnTransactionCommitted(string name)
        {
            var handler = DocumentChanged;
            if (handler != null)
                handler(this, new DocumentChangedEventArgs(this, UndoOperation.TransactionCommitted, new List<string> { name }));
        }
    }

    public class DocumentSet : IEnumerable<Document>
    {
        readonly List<Document> _documents = new List<Document>();

        public int Size { get { return _documents.Count; } }

        public void Insert(Document document) { _documents.Add(document); }

        public IEnumerator<Document> GetEnumerator() { return _documents.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class DocumentSetIteratorForward : IDisposable
    {
        readonly IEnumerator<Document> _enumerator;

        public DocumentSetIteratorForward(DocumentSet documents) { _enumerator = new List<Document>(documents).GetEnumerator(); }

        public object Current { get { return _enumerator.Current; } }

        public bool MoveNext() { return _enumerator.MoveNext(); }

        public void Dispose() { _enumerator.Dispose(); }
    }

    public class Transaction
    {
        readonly Document _document;
        bool _started;

        public Transaction(Document document, string name)
        {
            _document = document;
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>
        /// Start and Commit return nothing here, and Start only checks this transaction object,
        /// unlike Revit, whose Start and Commit return a TransactionStatus and whose Start refuses
        /// a second transaction while another one is open in the same document.
        /// </summary>
        public void Start()
        {
            if (_started)
                throw new InvalidOperationException("The transaction has already started.");
            _started = true;
        }

        public void Commit()
        {
            if (!_started)
                throw new InvalidOperationException("The transaction has not started.");
            _started = false;
            _document.OnTransactionCommitted(Name);
        }
    }

    public enum UndoOperation { TransactionCommitted, TransactionUndone, TransactionRedone }

    public abstract class ParameterValue
    {
    }

    public class StringParameterValue : ParameterValue
    {
        public StringParameterValue(string value) { Value = value; }

        public string Value { get; set; }
    }

    public class IntegerParameterValue : ParameterValue
    {
        public IntegerParameterValue(int value) { Value = value; }

        public int Value { get; set; }
    }

    public class AddInId
    {
        public AddInId(Guid guid) { Guid = guid; }

        public Guid Guid { get; private set; }
    }
}

namespace Autodesk.Revit.DB.Events
{
    /// <summary>
    /// The arguments carry only the document, the operation and the transaction names; Revit's
    /// DocumentChangedEventArgs also gives the ids of added, modified and deleted elements, which
    /// this stub doesn't offer.
    /// </summary>
    public class DocumentChangedEventArgs : EventArgs
    {
        readonly IList<string> _transactionNames;

        public DocumentChangedEventArgs(Document document, UndoOperation operation, IList<string> transactionNames)
        {
            Document = document;
            Operation = operation;
            _transactionNames = transactionNames;
        }

        public Document Document { get; private set; }
        public UndoOperation Operation { get; private set; }

        public IList<string> GetTransactionNames() { return _transactionNames; }
    }
}

namespace Autodesk.Revit.DB.Steel
{
    [Flags]
    public enum SteelElementRegenChangeType { None = 0, ChangeGraphics = 1, ChangeRebarDesigner = 2, ChangeAll = ChangeGraphics | ChangeRebarDesigner | 4 }

    /// <summary>The steel state the host keeps for an element: what must be regenerated.</summary>
    public class SteelElementProperties
    {
        static readonly Dictionary<Element, SteelElementProperties> _properties = new Dictionary<Element, SteelElementProperties>();

        public SteelElementRegenChangeType Changes { get; private set; }

        public static SteelElementProperties GetSteelElementProperties(Element element)
        {
            SteelElementProperties properties;
            if (!_properties.TryGetValue(element, out properties))
                _properties.Add(element, properties = new SteelElementProperties());
            return properties;
        }

        public void SetChanged(SteelElementRegenChangeType change) { Changes |= change; }
    }

    /// <summary>The host's side of the steel model: update requests and its redo stack.</summary>
    public class SteelModelManager
    {
        static readonly SteelModelManager _instance = new SteelModelManager();
        readonly List<KeyValuePair<string, object>> _updateRequests = new List<KeyValuePair<string, object>>();
        readonly Dictionary<Document, int> _redoStack = new Dictionary<Document, int>();

        public static SteelModelManager GetInstance() { return _instance; }

        public void ConnectionUpdateRequested(Document document, string connectionId, object changes)
        {
            _updateRequests.Add(new KeyValuePair<string, object>(connectionId, changes));
            int depth;
            _redoStack.TryGetValue(document, out depth);
            _redoStack[document] = depth + 1;
        }

        public void ClearRedoStack(Document document) { _redoStack.Remove(document); }
    }
}

namespace Autodesk.Revit.DB.ExternalService
{
    public class ExternalServiceId : IEquatable<ExternalServiceId>
    {
        public ExternalServiceId(Guid guid) { Guid = guid; }

        public Guid Guid { get; private set; }

        public bool Equals(ExternalServiceId other) { return other != null && other.Guid == Guid; }
        public override bool Equals(object obj) { return Equals(obj as ExternalServiceId); }
        public override int GetHashCode() { return Guid.GetHashCode(); }
    }

    public interface IExternalServer
    {
        string GetDescription();
        string GetName();
        Guid GetServerId();
        ExternalServiceId GetServiceId();
        string GetVendorId();
    }

    public class ExternalService
    {
        readonly Dictionary<Guid, IExternalServer> _servers = new Dictionary<Guid, IExternalServer>();

        internal ExternalService(ExternalServiceId id) { ServiceId = id; }

        public ExternalServiceId ServiceId { get; private set; }

        public void AddServer(IExternalServer server)
        {
            if (!server.GetServiceId().Equals(ServiceId))
                throw new ArgumentException("The server belongs to another service.");
            _servers[server.GetServerId()] = server;
        }

        public IExternalServer GetServer(Guid serverId)
        {
            IExternalServer server;
            return _servers.TryGetValue(serverId, out server) ? server : null;
        }
    }

    public class SingleServerService : ExternalService
    {
        Guid _activeServerId = Guid.Empty;

        internal SingleServerService(ExternalServiceId id) : base(id) { }

        public Guid GetActiveServerId() { return _activeServerId; }

        public void SetActiveServer(Guid serverId)
        {
            if (GetServer(serverId) == null)
                throw new ArgumentException("No such server is registered with this service.");
            _activeServerId = serverId;
        }
    }

    public static class ExternalServiceRegistry
    {
        /// <summary>
        /// Only the two connection services are registered in this stub, so GetService gives null
        /// for any other id, unlike Revit, whose registry holds all of its built-in services.
        /// </summary>
        static readonly Dictionary<ExternalServiceId, ExternalService> _services = new Dictionary<ExternalServiceId, ExternalService>
        {
            { ExternalServices.BuiltInExternalServices.ModifyConnectionParametersService, new SingleServerService(ExternalServices.BuiltInExternalServices.ModifyConnectionParametersService) },
            { ExternalServices.BuiltInExternalServices.ConnectionTypeChangedService, new SingleServerService(ExternalServices.BuiltInExternalServices.ConnectionTypeChangedService) },
        };

        public static ExternalService GetService(ExternalServiceId id)
        {
            ExternalService service;
            return _services.TryGetValue(id, out service) ? service : null;
        }
    }

    public static class ExternalServices
    {
        public static class BuiltInExternalServices
        {
            public static readonly ExternalServiceId ModifyConnectionParametersService = new ExternalServiceId(new Guid("0A3B7C6E-1F25-4C4B-9D4E-2B1C3E6F7A01"));
            public static readonly ExternalServiceId ConnectionTypeChangedService = new ExternalServiceId(new Guid("0A3B7C6E-1F25-4C4B-9D4E-2B1C3E6F7A02"));
        }
    }
}

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual, ReadOnly }
    public enum RegenerationOption { Manual }
    public enum JournalingMode { NoCommandData, UsingCommandData }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }
        public TransactionMode Mode { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { Option = option; }
        public RegenerationOption Option { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class JournalingAttribute : Attribute
    {
        public JournalingAttribute(JournalingMode mode) { Mode = mode; }
        public JournalingMode Mode { get; private set; }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    /// <summary>The host application: the documents it has open.</summary>
    public class Application
    {
        readonly DB.DocumentSet _documents = new DB.DocumentSet();

        public DB.DocumentSet Documents { get { return _documents; } }
    }
}
