// Stand-in for the CAD host's UI API (Autodesk.Revit.UI and its Events and Selection namespaces,
// UIFramework, UIFrameworkServices and the ribbon of Autodesk.Windows). It plays the host's part:
// it reads an add-in manifest, starts and shuts down the add-ins it names, raises Idling, keeps the
// add-ins' command bindings and prints task dialogs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;

namespace Autodesk.Revit.UI
{
    public enum Result { Succeeded, Failed, Cancelled }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document;
            Selection = new Selection.Selection();
        }

        public Document Document { get; private set; }
        public Selection.Selection Selection { get; private set; }
    }

    public class UIApplication
    {
        public UIApplication(ApplicationServices.Application application) { Application = application; }

        public ApplicationServices.Application Application { get; private set; }
        public UIDocument ActiveUIDocument { get; set; }
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application, IDictionary<string, string> journalData)
        {
            Application = application;
            JournalData = journalData;
        }

        public UIApplication Application { get; private set; }
        public IDictionary<string, string> JournalData { get; private set; }
    }

    public class RevitCommandId
    {
        RevitCommandId(string name) { Name = name; }

        public string Name { get; private set; }

        /// <summary>The id of a command of the host by its name; null for an empty name.</summary>
        public static RevitCommandId LookupCommandId(string name)
        {
            return string.IsNullOrEmpty(name) ? null : new RevitCommandId(name);
        }
    }

    public class AddInCommandBinding
    {
        internal AddInCommandBinding(RevitCommandId commandId) { CommandId = commandId; }

        public RevitCommandId CommandId { get; private set; }

        /// <summary>Raised, with the UI application as sender, when the user runs the command.</summary>
        public event EventHandler<ExecutedEventArgs> Executed;
    }

    /// <summary>The host as an add-in sees it at startup, and the host's own loading of add-ins.</summary>
    public class UIControlledApplication
    {
        readonly UIApplication _uiApplication;
        readonly Dictionary<string, AddInCommandBinding> _bindings = new Dictionary<string, AddInCommandBinding>();
        readonly List<IExternalApplication> _applications = new List<IExternalApplication>();

        public UIControlledApplication(UIApplication uiApplication) { _uiApplication = uiApplication; }

        public AddInId ActiveAddInId { get; private set; }

        public event EventHandler<IdlingEventArgs> Idling;
        public event EventHandler<ViewActivatedEventArgs> ViewActivated;

        public AddInCommandBinding CreateAddInCommandBinding(RevitCommandId commandId)
        {
            if (_bindings.ContainsKey(commandId.Name))
                throw new InvalidOperationException("The command is already bound by an add-in.");
            var binding = new AddInCommandBinding(commandId);
            _bindings.Add(commandId.Name, binding);
            return binding;
        }

        public void RemoveAddInCommandBinding(RevitCommandId commandId) { _bindings.Remove(commandId.Name); }

        public bool HasAddInCommandBinding(RevitCommandId commandId) { return _bindings.ContainsKey(commandId.Name); }

        /// <summary>
        /// Reads the manifest, loads the assembly of each Application entry (a path relative to the
        /// manifest), creates the class it names and starts it. Returns the started applications.
        /// </summary>
        public IList<IExternalApplication> StartAddIns(string manifestPath)
        {
            var manifest = XDocument.Load(manifestPath);
            foreach (var addIn in manifest.Root.Elements("AddIn").Where(a => (string)a.Attribute("Type") == "Application"))
            {
                var assemblyPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(manifestPath)), (string)addIn.Element("Assembly"));
                var type = Assembly.LoadFrom(assemblyPath).GetType((string)addIn.Element("FullClassName"), true);
                var application = (IExternalApplication)Activator.CreateInstance(type);
                ActiveAddInId = new AddInId(new Guid((string)addIn.Element("AddInId")));
                if (application.OnStartup(this) == Result.Succeeded)
                    _applications.Add(application);
            }
            return _applications.AsReadOnly();
        }

        public void ShutdownAddIns()
        {
            foreach (var application in _applications)
                application.OnShutdown(this);
            _applications.Clear();
        }

        /// <summary>Raises Idling once; true when an add-in asked to be raised again at once.</summary>
        public bool RaiseIdling()
        {
            var args = new IdlingEventArgs();
            var handler = Idling;
            if (handler != null)
                handler(_uiApplication, args);
            return args.RaiseWithoutDelay;
        }

        public void ActivateView(Document document)
        {
            var handler = ViewActivated;
            if (handler != null)
                handler(_uiApplication, new ViewActivatedEventArgs(document));
        }
    }

    public static class TaskDialog
    {
        public static Result Show(string title, string mainInstruction)
        {
            Console.WriteLine("[" + title + "] " + mainInstruction);
            return Result.Succeeded;
        }
    }

    public interface IModelessUI
    {
        void AccessGranted();
        void SelectionChanged();
    }

    /// <summary>Grants a modeless UI access to the model when it asks for it.</summary>
    public class ModelessUIManager
    {
        readonly Dictionary<Guid, IModelessUI> _uis = new Dictionary<Guid, IModelessUI>();

        public Guid RegisterUI(IModelessUI ui)
        {
            var id = Guid.NewGuid();
            _uis.Add(id, ui);
            return id;
        }

        public void UnregisterUI(Guid id) { _uis.Remove(id); }

        public void RequestAccess(Guid id)
        {
            IModelessUI ui;
            if (_uis.TryGetValue(id, out ui))
                ui.AccessGranted();
        }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class IdlingEventArgs : EventArgs
    {
        public bool RaiseWithoutDelay { get; private set; }

        public void SetRaiseWithoutDelay() { RaiseWithoutDelay = true; }
    }

    public class ViewActivatedEventArgs : EventArgs
    {
        public ViewActivatedEventArgs(Document document) { Document = document; }

        public Document Document { get; private set; }
    }

    public class ExecutedEventArgs : EventArgs
    {
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Element }

    public interface ISelectionFilter
    {
        bool AllowElement(Element element);
        bool AllowReference(Reference reference, XYZ position);
    }

    /// <summary>Picking needs the host's user; this host has none, so the prompt is printed and cancelled.</summary>
    public class Selection
    {
        public Reference PickObject(ObjectType objectType, ISelectionFilter filter, string statusPrompt)
        {
            Console.WriteLine(statusPrompt);
            throw new OperationCanceledException(statusPrompt);
        }
    }
}

namespace Autodesk.Windows
{
    public class RibbonPanel
    {
        public RibbonPanel(string id) { Id = id; IsVisible = true; }

        public string Id { get; private set; }
        public bool IsVisible { get; set; }
    }

    public class RibbonTab
    {
        readonly List<RibbonPanel> _panels = new List<RibbonPanel>();

        public RibbonTab(string id) { Id = id; }

        public string Id { get; private set; }
        public IList<RibbonPanel> Panels { get { return _panels; } }

        public RibbonPanel FindPanel(string id) { return _panels.FirstOrDefault(p => p.Id == id); }
    }

    public class RibbonControl
    {
        readonly List<RibbonTab> _tabs = new List<RibbonTab>();

        public IList<RibbonTab> Tabs { get { return _tabs; } }

        public RibbonTab FindTab(string id) { return _tabs.FirstOrDefault(t => t.Id == id); }
    }
}

namespace UIFramework
{
    public static class RevitRibbonControl
    {
        static readonly Autodesk.Windows.RibbonControl _ribbon = new Autodesk.Windows.RibbonControl();

        public static Autodesk.Windows.RibbonControl RibbonControl { get { return _ribbon; } }
    }
}

namespace UIFrameworkServices
{
    /// <summary>The host's debug modes are named, separated by ';', in HOST_DEBUG_MODES.</summary>
    public static class DebugModeService
    {
        public static bool isDebugModeEnabled(string name)
        {
            var modes = System.Environment.GetEnvironmentVariable("HOST_DEBUG_MODES") ?? string.Empty;
            return System.Array.IndexOf(modes.Split(';'), name) >= 0;
        }
    }
}
