/*
 * Exports the steel fabrication model attached to the active Revit document as an Advance Steel
 * DWG file at a path the user picks. Concrete objects are first rewritten to the database. The CAD
 * database is then saved to the new path and saved back to its original path, and materials are
 * mapped for the new file.
 */
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.AdvanceSteel;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.ConstructionTypes;
using System.Windows;
using RvtSteelConnectionsUI;
using Autodesk.Revit.DB.Steel;
using RvtDwgAddon;

namespace RvtSteelConnectionsUI
{
    static class SaveAsDwgHelper
    {
        #region Save As Advance Steel Dwg
        internal static void SaveAs(UIApplication uiApp)
        {
            UIDocument uiDoc = uiApp.ActiveUIDocument;
            Autodesk.Revit.DB.Document doc = uiDoc.Document;
            SteelAttDocument steelAttDoc = RvtDwgAddon.SteelModelManager.Instance.GetAttachments(doc);

            using (FabricationTransaction trans = new FabricationTransaction(doc, false, "Save as Advance Steel dwg file"))
            {
                // With no attachments, or with an empty external model ID, there is nothing to
                // export and the user only gets a message.
                if (steelAttDoc != null)
                {
                    if (!string.IsNullOrEmpty(steelAttDoc.ExtModelId))
                    {
                        // save concrete objects to database
                        SerializeConcreteObjects(doc);

                        // query user for file location
                        Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                        dlg.Filter = @"Advance Steel dwg file (*.dwg)|*.dwg";
                        bool? result = dlg.ShowDialog();
                        // Cancelling the dialog returns false or null, so nothing is saved.
                        if (result == true)
                        {
                            string newModelFilePath = dlg.FileName;
                            // The original path is captured before the first SaveAs so the second
                            // SaveAs can write back to it.
                            string oldModelFilePath = steelAttDoc.ExtModelFilePath;

                            // save to the new location, then back to the original one
                            steelAttDoc.Db.CADDatabase.SaveAs(newModelFilePath);

                            // restore the original document
                            steelAttDoc.Db.CADDatabase.SaveAs(oldModelFilePath);
                            // The redo stack is cleared after both saves. Materials are then
                            // mapped against the newly written file, not the original one.
                            Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().ClearRedoStack(doc);

                            RvtDwgAddon.SteelModelManager.MapMaterialsToAS(doc, newModelFilePath, true);
                        }
                    }
                    else
                        MessageBox.Show("This model does not contain fabrication information compatible to Advance Steel");
                }
                else
                    MessageBox.Show("This model does not contain fabrication information compatible to Advance Steel");
            }
        }

        internal static void SerializeConcreteObjects(Autodesk.Revit.DB.Document doc)
        {
            ObjectId[] objIds = null;
            // The filter accepts any object derived from the concrete base type, so every concrete
            // object in the model is visited.
            var typeFilter = new ClassTypeFilter();
            typeFilter.AppendAcceptedBaseClass(FilerObject.eObjectType.kConConcreteBase);
            DatabaseManager.GetModelObjectIds(out objIds, typeFilter);

            // A null or empty result skips the loop. IDs that don't open as ExternalConElement are
            // passed over.
            if (objIds != null && objIds.Length > 0)
            {
                foreach (ObjectId objId in objIds)
                {
                    ExternalConElement conObj = DatabaseManager.Open(objId) as ExternalConElement;
                    if (conObj != null)
                        conObj.CS = conObj.CS; // force serialization of the object descriptor
                }
            }
        }

        #endregion
    }
}
