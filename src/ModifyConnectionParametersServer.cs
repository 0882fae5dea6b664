/*
 * Serves Revit's built-in modify-connection-parameters service. On each request it closes any
 * dialog left open by the previous request. It then resolves the connection's Revit element id
 * through the steel attachment link, starting either from the selected element id or from a member
 * GUID, and falls back to a handle lookup when the link has no direct mapping. When the element is
 * a StructuralConnectionHandler, it copies the document's units into the current steel database,
 * builds a SteelConnectionPagesHandler, and shows its pages once the modeless manager registers
 * it. The remaining methods return this server's fixed identity.
 */
using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.DB.Structure;

using RvtDwgAddon;

namespace RvtSteelConnectionsUI
{
    class ModifyConnectionParametersServer : IModifyConnectionParametersServer, IExternalServer
    {
        /// <summary>
        /// Returned by GetServerId; OnStartup passes it to SetActiveServer to make this server the
        /// active one.
        /// </summary>
        private Guid _serverGuid = new Guid("D81402F0-E558-4434-89A8-30EC1F52A4D0");

        /// <summary>
        /// Only one pages handler is kept at a time; it is held between calls so the next request
        /// can force its dialog closed.
        /// </summary>
        private SteelConnectionPagesHandler _connectionPagesHandler = null;

        public bool ModifyConnectionParameters(ModifyConnectionParametersServiceData data)
        {
            try
            {
                SteelDwgServices dwgOps = SteelDwgServices.Instance;

                if (_connectionPagesHandler != null)
                {
                    _connectionPagesHandler.ForceCloseDialog();
                    _connectionPagesHandler = null;
                }
                
                // connection is triggered from selection of an AS element
                Document doc = data.Document;
                var connectionInfo = data.ConnectionInfo;
                Guid uid = new Guid();
                // If there is no attachment data, elid stays InvalidElementId and the handler
                // check below decides whether a dialog opens.
                var elid = ElementId.InvalidElementId;
                var sad = SteelModelManager.Instance.GetAttachments(doc);
                // try to get attached revit element
                if (sad != null)
                {
                    RvtExtLink rl = sad.RevitLink;
                    // An empty GUID means the request came from selecting the connection element,
                    // so the external id is looked up from its element id; otherwise the GUID
                    // names an inner member.
                    if (connectionInfo.GUID == Guid.Empty)
                    {
                        // initial selection requested connection
                        // get uid just from element id
                        uid = rl.GetExtUniqueId(connectionInfo.ElementId);
                    }
                    else
                    {
                        // inner selection of member requested connection
                        uid = connectionInfo.GUID;
                    }
                    // get revit element id
                    elid = rl.GetRevitId(uid);
                    // Fallback when the link has no Revit id for uid: read the external handle,
                    // open the object in a FabricationTransaction, and if it is a subelement use
                    // the Revit id of the connection that owns it.
                    if (elid == ElementId.InvalidElementId)
                    {
                    // try find backup connection  Bug#2133349
                        string handle = rl.GetExtHandle(uid);
                        if (!string.IsNullOrWhiteSpace(handle))
                        {
                            using (new FabricationTransaction(doc, true, "get AS element info"))
                            {
                                var filer = Autodesk.AdvanceSteel.CADAccess.FilerObject.GetFilerObjectByHandle(handle);
                                Guid connectionId = Guid.Empty;
                                // connectionId is filled only for a subelement, so elid changes
                                // only in that case.
                                bool isSubelement = RvtDwgAddon.Utils.SteelModelUtilities.IsSubelement(filer, out connectionId);
                                if (isSubelement)
                                {
                                    elid = rl.GetRevitId(connectionId);
                                }
                            }
                        }
                    }
                }

                Element element = doc.GetElement(elid);
                // Any other element, or none at all, ends the call with true and no dialog.
                if ((element != null) && (element is StructuralConnectionHandler))
                {
                    // unit transforms
                    var unitsSet = UnitsTransform.GetUnitsSet(doc);
                    // sync with AS documnet and change units
                    if (unitsSet != null)
                    {
                        // The current steel database receives the document's units so that values
                        // shown in the pages use them; the using block disposes the database
                        // object afterwards.
                        Autodesk.AdvanceSteel.DocumentManagement.Document curASDoc = Autodesk.AdvanceSteel.DocumentManagement.DocumentManager.GetCurrentDocument();
                        if (curASDoc != null)
                        {
                            using (var curASDB = curASDoc.CurrentDatabase)
                            {
                                if (curASDB != null)
                                    curASDB.Units = unitsSet;
                            }
                        }
                    }
                   

                    // Stored in the field before registration so a later request can close this
                    // dialog.
                    _connectionPagesHandler = new SteelConnectionPagesHandler(doc, uid, elid);

                    // create dialog
                    if (data.ModelessManager != null)
                    {
                        Guid uiId = data.ModelessManager.RegisterUI(_connectionPagesHandler);

                        // Pages are shown only when registration returns a non-empty id; the
                        // handler keeps that id and the manager for its own use.
                        if (uiId != Guid.Empty)
                        {
                            _connectionPagesHandler.ModelessID = uiId;
                            _connectionPagesHandler.ModelessUIManager = data.ModelessManager;
                            _connectionPagesHandler.DisplayConnectionPages();
                        }
                    }
                }
            }
            catch(System.Exception e)
            {
                // make sure we don't crash Revit
            }
            // Returns true in every case, including when an exception was caught.
            return true;
        }

        public string GetDescription()
        {
            // Description and name return the same fixed text.
            return "ModifyConnectionParametersServer";
        }

        public string GetName()
        {
            return "ModifyConnectionParametersServer";
        }

        public Guid GetServerId()
        {
            return _serverGuid;
        }

        public ExternalServiceId GetServiceId()
        {
            // Binds this server to the built-in service that OnStartup looks up and activates it
            // on.
            return ExternalServices.BuiltInExternalServices.ModifyConnectionParametersService;
        }

        public string GetVendorId()
        {
            return "JALRANIX";
        }
    }
}
