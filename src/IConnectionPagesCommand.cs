/*
 * Runs an external command that lets the user pick a structural connection. While a journal is
 * recording, it shows the connection's pages; otherwise it writes the journaled parameter values
 * back into the connection. All of this happens inside one manual transaction.
 */
using System;
using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace RvtSteelConnectionsUI
{
	[Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	[Journaling(JournalingMode.UsingCommandData)]
	public class IConnectionPagesCommand : IExternalCommand
	{
		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			UIApplication app = commandData.Application;
			if (app == null || app.ActiveUIDocument == null)
			{
				return Result.Failed;
			}

			try
			{
				// Revit refuses model edits outside a transaction, so one is opened before any
				// parameter change and committed only if every step succeeds.
				Transaction testingTransaction = new Transaction(commandData.Application.ActiveUIDocument.Document, "SteelConnectionsJournaling");
				testingTransaction.Start();

				Journaling journaling = new Journaling(commandData);

				Document rvtDoc = app.ActiveUIDocument.Document;

				Autodesk.Revit.DB.Structure.StructuralConnectionHandler conn = TestingUtils.SelectConnection(app);
				if (conn != null)
				{
					using (Autodesk.AdvanceSteel.SteelConnections.ASConnectionCreator helper = new Autodesk.AdvanceSteel.SteelConnections.ASConnectionCreator())
					{
						helper.SetUnitsManager(UnitsTransform.GetUnitsSet(rvtDoc));

						SteelConnectionPagesHandler handler = new SteelConnectionPagesHandler(rvtDoc, conn, helper);
						// When recording, the interactive pages are shown so the user's choices
						// are captured; otherwise the stored values are replayed without any UI.
						if (journaling.IsRecording)
						{
							handler.DisplayConnectionPages(journaling);
						}
						else
						{
							RvtSteelConnectionsDB.SteelConnectionExtensibleStorage.UpdateParameters_Journaling(rvtDoc, ref conn, journaling.FillConnectionParameters());
						}
					}
				}
				testingTransaction.Commit();
			}
			catch (Exception ex)
			{
				message = ex.Message;
				return Result.Failed;
			}

			return Result.Succeeded;
		}
	}
}
