/*
 * Hooks the host's own save-as-steel-DWG command so that running it calls SaveAsDwgHelper.SaveAs
 * with the UI application. RegisterCommands binds only when the command id is found and keeps the
 * binding in a static field. UnRegisterCommands detaches the handler and removes the binding
 * through that field, so it does nothing if nothing was registered or if it is called twice.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace RvtSteelConnectionsUI.Commands
{
    /// <summary>
    /// Binds the host's own "save as steel DWG" command to this add-in; no button, menu or panel is
    /// added.
    /// </summary>
    public static class ExtCommands
    {
        public const string SaveAsSteelDwgCommandName = "ID_SAVE_AS_STEEL_DWG";

        static AddInCommandBinding _saveAsBinding;

        public static void RegisterCommands(UIControlledApplication application)
        {
            RevitCommandId commandId = RevitCommandId.LookupCommandId(SaveAsSteelDwgCommandName);
            if (commandId == null)
                return;

            _saveAsBinding = application.CreateAddInCommandBinding(commandId);
            _saveAsBinding.Executed += SaveAs_Executed;
        }

        public static void UnRegisterCommands(UIControlledApplication application)
        {
            if (_saveAsBinding == null)
                return;

            _saveAsBinding.Executed -= SaveAs_Executed;
            application.RemoveAddInCommandBinding(_saveAsBinding.CommandId);
            _saveAsBinding = null;
        }

        static void SaveAs_Executed(object sender, ExecutedEventArgs e)
        {
            // The sender is cast with as, so any sender that is not a UIApplication reaches SaveAs
            // as null.
            SaveAsDwgHelper.SaveAs(sender as UIApplication);
        }
    }
}
