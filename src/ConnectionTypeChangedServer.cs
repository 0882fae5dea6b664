/*
 * Responds when a structural connection's type changes. It first makes sure the steel engine is
 * initialized, then notifies any subscribers through a static event, and then rebuilds the
 * connection's stored parameters for the new type. The remaining methods identify this server to
 * Revit's connection-type-changed external service.
 */
using System;
using Autodesk.Revit;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.AdvanceSteel.STUtility;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.Revit.UI.Selection;
using System.Windows.Interop;
using Microsoft.Win32;

using Autodesk.AdvanceSteel.SteelConnections;
using RvtSteelConnectionsDB;
using static RvtSteelConnectionsUI.SteelConnectionPagesHandler;
using static RvtSteelConnectionsUI.ConnectionTypeChangedServer;

namespace RvtSteelConnectionsUI
{
	class ConnectionTypeChangedServer : IConnectionTypeChangedServer
	{
		/// <summary>
		/// Fixed identity returned by GetServerId; it must stay constant so the service can
		/// recognise this server.
		/// </summary>
		private Guid m_serverGuid = new Guid("43229EB0-F06B-49A9-B404-FF52AE5842AD");

		public delegate void ConnTypeChanged(object source, EventArgs e);
		public static event ConnTypeChanged TypeChanged;

		public bool ConnectionTypeChanged(ConnectionTypeChangedServiceData data)
		{
			bool res = true;

			ASInitializer.Instance.InitializeAS();

			if (TypeChanged != null)
			{
				// Subscribers receive null for both the sender and the arguments, so they learn
				// only that a change occurred.
				TypeChanged(null, null);
			}

			ElementId structuralConnectionId = data.ConnectionId;

			Document rvtDoc = data.Document;
			Element structConElem = rvtDoc.GetElement(structuralConnectionId);
			// An id that resolves to nothing, or to another kind of element, is skipped silently,
			// and the method still returns true.
			if (structConElem != null && structConElem is StructuralConnectionHandler)
			{
				StructuralConnectionHandler connHandler = (StructuralConnectionHandler)structConElem;
				// The helper converts values with the document's unit set and is disposed once the
				// parameters have been rebuilt.
				using (ASConnectionCreator helper = new ASConnectionCreator())
				{
					helper.SetUnitsManager(UnitsTransform.GetUnitsSet(rvtDoc));
					SteelConnectionExtensibleStorage.CreateParameters(rvtDoc, helper, ref connHandler);
				}
			}

			return res;
		}

		public string GetDescription()
		{
			return "ConnectionTypeChangedServer";
		}

		public string GetName()
		{
			return "ConnectionTypeChangedServer";
		}

		public Guid GetServerId()
		{
			return m_serverGuid;
		}

		public ExternalServiceId GetServiceId()
		{
			return ExternalServices.BuiltInExternalServices.ConnectionTypeChangedService;
		}

		public string GetVendorId()
		{
			return "ADSK";
		}
	}
}
