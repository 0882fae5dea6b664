/*
 * Prompts the user to pick elements until one is a structural connection and returns it, or
 * returns null when there is no active document.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;

namespace RvtSteelConnectionsUI
{
	public class TestingUtils
	{
		public static StructuralConnectionHandler SelectConnection(UIApplication app)
		{
			if (app == null || app.ActiveUIDocument == null)
			{
				return null;
			}

			StructuralConnectionHandler connection = null;

			SelectionFilter<StructuralConnectionHandler> filter = new SelectionFilter<StructuralConnectionHandler>();

			// The filter limits picks to connections, and the loop repeats if a pick still yields
			// none; cancelling the pick throws rather than returning.
			do
			{
				Reference pickedRef = app.ActiveUIDocument.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element, filter, "Select connection element");
				if (pickedRef != null)
				{
					Element elem = app.ActiveUIDocument.Document.GetElement(pickedRef);
					if (elem != null)
					{
						connection = elem as Autodesk.Revit.DB.Structure.StructuralConnectionHandler;
					}
				}
			} while (connection == null);

			return connection;
		}
	}
}
