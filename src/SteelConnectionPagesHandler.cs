/*
 * Hosts the connection pages dialog for one structural connection and turns edits made in it into
 * host model updates. DisplayConnectionPages builds the material repository, creates the dialog
 * inside a CreateConnectionPagesScope, marks the connection as being edited in the document's
 * attachments and subscribes to steel document changes. Edits arrive through MakeRequest, which
 * queues them and asks the ModelessUIManager for access; AccessGranted then drains the queue,
 * pushing joint changes to the steel model manager and committing a marker-named transaction. Any
 * other document change force-closes the dialog, and CloseDialog undoes the setup: events,
 * registration, pages, the editing marker and the repository.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using RvtDwgAddon;
using RvtDwgAddon.Materials;
using RvtDwgAddon.Utils;
using System.Windows.Interop;
using System.Windows.Input;
using SteelModelManager = RvtDwgAddon.SteelModelManager;

namespace RvtSteelConnectionsUI
{
  /// <summary>
  /// One instance serves one connection, because the document, element id and engine uid are fixed
  /// at construction.
  /// </summary>
  public class SteelConnectionPagesHandler : IModelessUI
  {
    Document _doc;
    ElementId _connectionId;
    Guid _asConnectionUid;
    JointDialog _jointDialog;
    /// <summary>
    /// Pairs a request kind with the change that triggered it; entries wait in _requestIds until
    /// AccessGranted runs.
    /// </summary>
    internal struct RequestChangeInfo
    {
      public RequestId _requestType { get; set; }
      public ChangesFromRvt.ChangeInfo _changeInfo { get; set; }
    }
    /// <summary>
    /// Filled by MakeRequest and emptied by AccessGranted, which copies and clears it before
    /// processing, so requests added during processing wait for the next grant.
    /// </summary>
    List<RequestChangeInfo> _requestIds;
    /// <summary>
    /// Set by ForceCloseDialog so that OnDialogClosed does not bring the main window to the front.
    /// </summary>
    bool _forceClosed = false;
    UserAutoConstructionObject.NodeStatus _checkStatus;

    /// <summary>
    /// Guards the subscription so the handler is added at most once and removed only when it was
    /// added.
    /// </summary>
    private bool _isEventEnabled = false;

    public SteelConnectionPagesHandler(Document document, Guid connectionUid, ElementId connectionId)
    {
      _doc = document;
      _asConnectionUid = connectionUid;
      _connectionId = connectionId;
      _jointDialog = null;
      // These stay empty until set from outside; while ModelessUIManager is null, MakeRequest
      // queues nothing and the unregister calls are skipped.
      ModelessID = Guid.Empty;
      ModelessUIManager = null;
      // Picks the status whose mapped int equals the stored code check status, which is re-read
      // for every map entry; if none matches, FirstOrDefault yields a default pair, so the key is
      // the enum's default value.
      _checkStatus = Utils.CalculationStatusMap.Where(x =>
        (int)x.Value == SteelModelUtilities.GetASCodeCheckStatus(document, _connectionId)).FirstOrDefault().Key;
      _requestIds = new List<RequestChangeInfo>();
    }

    /// <summary>
    /// For a connection picked in the host: its engine uid comes from the bridge's link.
    /// </summary>
    public SteelConnectionPagesHandler(Document document, StructuralConnectionHandler connection, Autodesk.AdvanceSteel.SteelConnections.ASConnectionCreator helper)
      : this(document, GetConnectionUid(document, connection.Id), connection.Id)
    {
    }

    /// <summary>
    /// Returns Guid.Empty when the document has no steel attachments.
    /// </summary>
    static Guid GetConnectionUid(Document document, ElementId connectionId)
    {
      SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(document);
      return attachments != null ? attachments.RevitLink.GetExtUniqueId(connectionId) : Guid.Empty;
    }

    internal Guid ModelessID { get; set; }
    internal ModelessUIManager ModelessUIManager {  get;  set; }

    public Autodesk.Revit.DB.Structure.StructuralConnectionHandler Connection
    {
      get
      {
        // Looked up on each access, so it returns null once the element is deleted or is not a
        // connection handler.
        Element element = _doc.GetElement(_connectionId);
        if (element != null && element is Autodesk.Revit.DB.Structure.StructuralConnectionHandler)
        {
          Autodesk.Revit.DB.Structure.StructuralConnectionHandler structuralConnHandle = element.To<Autodesk.Revit.DB.Structure.StructuralConnectionHandler>();
          return structuralConnHandle;
        }

        return null;
      }
    }

    public ElementId ConnectionId
    {
      get { return _connectionId; }
    }
    public Guid ASConnectionUid
    {
      get { return _asConnectionUid; }
    }

    public UserAutoConstructionObject.NodeStatus CheckStatus
    {
      get { return _checkStatus; }
      set { _checkStatus = value; }
    }

    public void DisplayConnectionPages()
    {
      try
      {
        // add a marker to the thread that's creating the connection pages. ChangesFromRvt will use this to
        // ignore context changes during the creation of the pages. After page creation the marker is removed
        // by disposing CreateConnectionPagesScopeObj.
        using (CreateConnectionPagesScope CreateConnectionPagesScopeObj = new CreateConnectionPagesScope())
        {
          // The repository is destroyed in the invalid branch below, on failure, or in CloseDialog.
          MaterialRepositoryContext.Instance.BuildRepository();
          _jointDialog = new JointDialog(this, _doc);

          if (_jointDialog.IsValid)
          {
            // Parenting to the main window and the Esc handler happen only when the process has a
            // main window handle.
            IntPtr revitWnd = Process.GetCurrentProcess().MainWindowHandle;
            if (revitWnd != IntPtr.Zero)
            {
              WindowInteropHelper helper = new WindowInteropHelper(_jointDialog);
              helper.Owner = revitWnd;

              // allow the user to close connection pages by pressing the Esc key
              //
              _jointDialog.KeyUp += (sender, e) =>
              {
                if (e != null && e.Key == Key.Escape)
                {
                  _jointDialog.Close();
                }
              };
            }

            // Every close, whether by the user, Esc or ForceCloseDialog, goes through
            // OnDialogClosed and so through CloseDialog.
            _jointDialog.Closed += OnDialogClosed;
            _jointDialog.Show();

            // The editing marker is set only after the dialog is shown, and cleared again by
            // CloseDialog, ForceCloseDialog or the catch block.
            var attachments = SteelModelManager.Instance.GetAttachments(_doc);
            if (attachments != null)
              attachments.ConnectionBeingEditedNow = _asConnectionUid;

            // Subscribed last, so from here on any unmarked document change closes the dialog.
            EnableEvents();
          }
          else
          {
            // An invalid dialog is never shown: only the registration and the repository are
            // released, with no events and no editing marker.
            if (ModelessUIManager != null)
            {
              ModelessUIManager.UnregisterUI(ModelessID);
            }

            MaterialRepositoryContext.Instance.DistroyRepository();
          }
        }
      }
      catch (Exception)
      {
        // Any failure while opening resets the editing marker, unregisters the UI and destroys
        // the repository, as the invalid branch does.
        if (ModelessUIManager != null)
          ModelessUIManager.UnregisterUI(ModelessID);
        MaterialRepositoryContext.Instance.DistroyRepository();
        SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
        if (attachments != null)
          attachments.ConnectionBeingEditedNow = Guid.Empty;
      }
    }

    /// <summary>
    /// Shows the same dialog modally and, once it closes, records the connection's parameters in
    /// the journal.
    /// </summary>
    public void DisplayConnectionPages(Journaling journaling)
    {
      // Unlike the modeless variant, the scope ends before the dialog is shown, and no events are
      // subscribed, so document changes do not close it.
      using (CreateConnectionPagesScope CreateConnectionPagesScopeObj = new CreateConnectionPagesScope())
      {
        MaterialRepositoryContext.Instance.BuildRepository();
        _jointDialog = new JointDialog(this, _doc);
      }

      if (_jointDialog.IsValid)
        _jointDialog.ShowDialog();

      // Runs whether or not the dialog was valid, so the repository is always released; Connection
      // may be null here if the element is gone.
      CloseDialog();
      journaling.WriteJournal(_doc, Connection);
    }

    /// <summary>
    /// Resolves the host element for the changed engine object, forwards joint filer changes to the
    /// steel model manager, then marks the element for regeneration in a transaction whose name
    /// DocumentEventsHandler ignores.
    /// </summary>
    internal void UpdateParameters(RequestChangeInfo rci)
    {
      SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
      if (attachments != null)
      {
        ElementId revitId = attachments.RevitLink.GetRevitId(rci._changeInfo.ASUniqueID);
        // An engine object without its own host element may be a subelement; its handle is opened
        // in a fabrication transaction and the parent's uid is used instead.
        if (revitId == ElementId.InvalidElementId)
        {
          string handle = attachments.RevitLink.GetExtHandle(rci._changeInfo.ASUniqueID);
          if (!string.IsNullOrWhiteSpace(handle))
          {
            using (FabricationTransaction t = new FabricationTransaction(_doc, true, "get AS element info"))
            {
              var asfilerObject = FilerObject.GetFilerObjectByHandle(handle);
              Guid parentId = Guid.Empty;
              if (SteelModelUtilities.IsSubelement(asfilerObject, out parentId))
              {
                revitId = attachments.RevitLink.GetRevitId(parentId);
              }
            }
          }
        }

        Element connElement = _doc.GetElement(revitId);

        StructuralConnectionHandler conn = connElement as StructuralConnectionHandler;
        // If neither uid resolves to a connection handler, the change is dropped without any
        // transaction.
        if (conn == null)
          return;

        IFiler changeFiler = rci._changeInfo.jointFiler;
        if (changeFiler != null)
        {
          // Only MemoryFiler changes are forwarded; clearing them afterwards keeps the next
          // request from sending them again.
          MemoryFiler memoryFiler = changeFiler as MemoryFiler;
          if (memoryFiler != null)
          {
            Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().ConnectionUpdateRequested(_doc, connElement.Id.ToString(), memoryFiler.GetChanges());
            memoryFiler.ClearChanges();
          }
        }

        // This transaction name is one of the markers that DocumentEventsHandler skips, so this
        // commit does not close the dialog.
        SteelModelUtilities.StartAndCommit<bool>(_doc, Utils.IdlingTransactionName_UpdateParameters, () =>
        {
          SteelElementProperties steelProperty = SteelElementProperties.GetSteelElementProperties(connElement);
          if (steelProperty != null)
          {
            steelProperty.SetChanged(SteelElementRegenChangeType.ChangeAll);
            steelProperty.SetChanged(SteelElementRegenChangeType.ChangeGraphics | SteelElementRegenChangeType.ChangeRebarDesigner);
          }

          // make sure this change is ignored in the next context
          ChangesFromRvt.RegisterOrApplyJointDlgChange(_doc, rci._changeInfo);
          
          return true;
        });
      }
    }

    private void EnableEvents()
    {
      if (!_isEventEnabled)
      {
        // The handler receives every steel document status change while the pages are open.
        SteelConnection.DocStatusChanged += new SteelConnection.DocumentStatusChanged(DocumentEventsHandler);
        _isEventEnabled = true;
      }
    }

    private void DisableEvents()
    {
      if (_isEventEnabled)
      {
        // Removing a fresh delegate works because delegates compare equal by target and method.
        SteelConnection.DocStatusChanged -= new SteelConnection.DocumentStatusChanged(DocumentEventsHandler);
        _isEventEnabled = false;
      }
    }

    void DocumentEventsHandler(EventArgs args)
    {
      // Arguments that are null or not DocumentChangedEventArgs always lead to a forced close.
      if (args != null && args is DocumentChangedEventArgs)
      {
        DocumentChangedEventArgs documentEventsArgs = args as DocumentChangedEventArgs;
        IList<string> names = documentEventsArgs.GetTransactionNames();
        // Only committed transactions carrying a marker name are skipped; undoing or redoing them
        // still closes the dialog.
        if (documentEventsArgs.Operation == UndoOperation.TransactionCommitted &&
          (names.Contains(Utils.IdlingTransactionName_UpdateParameters) || names.Contains(Utils.IdlingTransactionName_SetCodeCheckStatus)))
        {
          // ignore committed transactions which contain marker names, continue.
          return;
        }
      }

      // steel connection or tekla model has changed, close connection pages (potentially force close)
      ForceCloseDialog();
    }

    void OnDialogClosed(object sender, EventArgs e)
    {
      if (!_forceClosed)
      {
        IntPtr revitWnd = Process.GetCurrentProcess().MainWindowHandle;
        if (revitWnd != IntPtr.Zero)
        {
          NativeMethods.SetForegroundWindow(revitWnd);
        }
      }

      CloseDialog();
    }

    public void CloseDialog()
    {
      // Events go first so a document change during teardown cannot re-enter ForceCloseDialog.
      DisableEvents();

      try
      {
        // Unregistering is done only while a dialog exists, and any exception is swallowed so the
        // rest of the teardown still runs.
        if (_jointDialog != null)
        {
          // unregister ModelessUIManager
          if (ModelessUIManager != null)
          {
            ModelessUIManager.UnregisterUI(ModelessID);
          }
        }
      }
      catch ( Exception)
      {
      }

      if (_jointDialog != null)
      {
        // Nulling the dialog makes a repeated CloseDialog skip the unregister and page clearing.
        _jointDialog.ClearPages(false);
        _jointDialog = null;
      }

      SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
      if (attachments != null)
        attachments.ConnectionBeingEditedNow = Guid.Empty;

      // Runs on every call, including repeated ones.
      MaterialRepositoryContext.Instance.DistroyRepository();
    }

    public void ForceCloseDialog()
    {
      // Closing the dialog raises Closed, which runs OnDialogClosed and CloseDialog with this flag
      // already set.
      _forceClosed = true;

      if (_jointDialog != null)
      {
        _jointDialog.Close();
      }

      // The marker is cleared again here only if the document is still valid.
      if (_doc != null && _doc.IsValidObject)
      {
        SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(_doc);
        if (attachments != null)
          attachments.ConnectionBeingEditedNow = Guid.Empty;
      }
    }

    internal void MakeRequest(RequestId reqType, ChangesFromRvt.ChangeInfo changeInfo)
    {
      try
      {
        // Requests are dropped when no dialog is open or no manager is set, and exceptions are
        // swallowed.
        if (_jointDialog != null)
        {
          if (ModelessUIManager != null)
          {
            RequestChangeInfo rci = new RequestChangeInfo()
            {
              _changeInfo = changeInfo,
              _requestType = reqType
            };
            _requestIds.Add(rci);
            
            // Note: AccessGranted won't be invoked if this is called after close is
            // initiated; unless it already in progress
            ModelessUIManager.RequestAccess(ModelessID);
          }
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Each queued request is handled in its own try block, so one failing request does not stop
    /// the rest.
    /// </summary>
    public void AccessGranted()
    {
      // We got the code we wanted access to so this is the required callback.
      // Make sure to clear the request since this can also be called in other situations.
      List<RequestChangeInfo> list = new List<RequestChangeInfo>();
      list.AddRange(_requestIds);
      _requestIds.Clear();
      foreach (RequestChangeInfo rci in list)
      {
        try
        {
          switch (rci._requestType)
          {
            case RequestId.UpdateCodeCheckParameters:
            case RequestId.UpdateParameters:
              UpdateParameters(rci);
              break;
            case RequestId.PostInvalidParamWarning:
              // Shows a warning built from text resources read by id.
              System.Windows.Forms.MessageBox.Show(RvtSteelConnectionsUI.Utils.ReadUPS_PRP(120630), RvtSteelConnectionsUI.Utils.ReadUPS_PRP(21075), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
              break;
            case RequestId.None:
            default:
              break;
          }
        }
        catch (Exception)
        {
        }
      }
    }

    #region IModelessUI

    /// <summary>
    /// Selection changes need no handling by the connection pages.
    /// </summary>
    public void SelectionChanged()
    {
    }

    #endregion
  }
}
