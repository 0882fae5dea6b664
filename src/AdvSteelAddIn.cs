/*
 * Provides an add-in for a properties framework: settings file paths, a content provider that
 * fills dropdown lists from Advance Steel databases and opens an anchor bolt editor, and a tooltip
 * presenter that shows nothing. All three classes are lazily created singletons reached through
 * their Instance properties, and AdvSteelAddin hands out the other two. The content provider's Doc
 * must be set before anchors are edited, because the bolt control takes its units from that
 * document. List lookups take an ID of the form database.table and route it to one of three
 * databases.
 */
using Autodesk.AdvanceSteel.ASSettings;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using PropertiesFramework;
using PF = PropertiesFramework;
using System.Windows.Controls;
using ASControls;
using Autodesk.Revit.DB;
using System.Data;

namespace RvtSteelConnectionsUI
{
    public class AdvSteelAddin : IDisposable, IAddinProviders
    {
        static AdvSteelAddin instance;
        Guid _addinGuid = new Guid("9F2E732A-289E-4185-B701-15D33C31653F");
        private AdvSteelAddin()
        {

        }

        public static AdvSteelAddin Instance
        {
            get
            {
                // The databases are prepared once, before the first instance is created. Later
                // reads return the cached instance without preparing them again.
                if (instance == null)
                {
                    RvtDwgAddon.SteelDwgServices.PrepareDatabases();

                    instance = new AdvSteelAddin();
                }

                return instance;
            }
        }

        #region IAddinUIProvider Members
        public System.Guid Id
        {
            get
            {
                return _addinGuid;
            }
        }

        /// <summary>
        /// Settings edits are discarded, and GetDisplayInfo always answers with an empty string.
        /// </summary>
        public void EditSetting(System.Guid addinID, string key, string value) { }

        public string GetDisplayInfo(System.Guid addinID, string key, string requestedInfo)
        {
            return "";
        }

        public string GetDisplayXmlPath()
        {
            // Both paths step up one folder from the machine's DataPath setting into ESF. If the
            // setting is missing, the empty default leaves a relative path.
            return System.IO.Path.Combine(ASSettingsHandler.Instance.GetValue(ASSettingsUtils.ASRegistryPath_MachineEnvironment, "DataPath", "").ToString(), @"..\ESF\AS_ESF_Defaults.xml");
        }

        public string GetImagesPath()
        {
            return Path.Combine(ASSettingsHandler.Instance.GetValue(ASSettingsUtils.ASRegistryPath_MachineEnvironment, "DataPath", "").ToString(), @"..\ESF\EsfImages");

        }
        public void Dispose()
        {

        }
        #endregion

        #region IAddinProviders Members
        public PF.IControlContentProvider GetContentProvider()
        {
            return ESFContentProvider.Instance;

        }

        public PF.IToolTipPresenter GetToolTipPresenter()
        {
            return ESFToolTipPresenter.Instance;
        }
        #endregion

        
    }
    public class ESFContentProvider : PF.IControlContentProvider
    {
        static ESFContentProvider instance;
        /// <summary>
        /// Document whose units the anchor editor uses. It is set only through the write-only Doc
        /// property; until then null is passed to GetUnitsSet.
        /// </summary>
        Autodesk.Revit.DB.Document _doc = null;

        private ESFContentProvider()
        {
        }

        public static ESFContentProvider Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ESFContentProvider();
                }

                return instance;
            }
        }

        public Autodesk.Revit.DB.Document Doc { set { _doc = value; } }
        public void externalControl(string addInID, ref IProperty property)
        {
            // Only the anchor default property gets a custom editor. Any other ID leaves the
            // property unchanged.
            if (property.Definition.ID == "C407_AnchorDefaultKey")
                LoadAnchorsControl(ref property);
        }

        public Dictionary<string, string> getListValues(string addInID, string listID, string dependencyValue = null)
        {
            try
            {
                // Expects exactly one dot: "AstorRules.X" reads table X from the rule book. An ID
                // with no dot or two dots returns null, and an unknown database name returns an
                // empty dictionary.
                var ss = listID.Split('.');

                if (ss.Length != 2)
                    return null;

                string dbName = ss[0], tableName = ss[1];

                switch (dbName)
                {
                    case "AstorSettings":
                        return LoadFromTable(eDatabase.ASObjectSettings, tableName);
                    case "AstorBase":
                        // The anchors name table needs composed display text, so it gets its own
                        // query instead of the generic Key/RunName one.
                        if (tableName == "AnchorsName")
                            return LoadAnchorsNameTable();
                        else
                            return LoadFromTable(eDatabase.ASModel, tableName);
                    case "AstorRules":
                        return LoadFromTable(eDatabase.ASRuleBook, tableName);
                    default:
                        return new Dictionary<string, string>();
                }
            }
            catch
            {
                // Any failure returns null rather than a partial list, including ToDictionary
                // throwing on a duplicate key.
                return null;
            }
        }

        Dictionary<string, string> LoadFromTable(eDatabase db, string table)
        {
            DataRow[] rows;
            // Doubling each closing bracket keeps the table name inside one bracketed identifier.
            // Each row maps Key to RunName.
            var command = $"select [Key], [RunName] from [{table.Replace("]", "]]")}]";
            DatabaseAccess.GetTableValues(db, command, out rows);

            var ret = rows.AsEnumerable().ToDictionary(row => row[0].ToString(), row => row[1].ToString());

            return ret;
        }

        Dictionary<string, string> LoadAnchorsNameTable()
        {
            DataRow[] rows;
            // Casting to fixed-width char pads standard, material and diameter to 25, 15 and 10
            // characters, so the " | " separated fields line up in the list. The row ID becomes
            // the key.
            var command = "select ID, cast([Standard] as char(25)) + ' | ' + cast(MaterialKey as char(15))  + ' | ' + cast(Diameter as char(10)) + ' | ' + SetName from AnchorsName";
            DatabaseAccess.GetTableValues(eDatabase.ASModel, command, out rows);

            var ret = rows.AsEnumerable().ToDictionary(row => row[0].ToString(), row => row[1].ToString());

            return ret;
        }

        void LoadAnchorsControl(ref IProperty property)
        {
            string sep = "~";
            string type = "";
            string material = "";
            double diameter = 0;
            string set = "";
            double length = 0;

            try
            {
                // The stored form is type~material~diameter~set~length, so "A~M1~20~S~300" gives
                // diameter 20 and length 300. A missing part or an unparsable number stops parsing
                // there: fields already read are kept and the rest stay at their defaults. Numbers
                // parse with the current culture.
                var parts = property.value.value.ToString().Split(sep[0]);
                type = parts[0]; material = parts[1]; diameter = double.Parse(parts[2]); set = parts[3]; length = double.Parse(parts[4]);
            }
            catch { }

            // The control starts from the parsed values. ShowDialog blocks until the OK button or
            // the window's close box shuts the window.
            var bolt = new ASBoltControl(ASBoltControl.BoltType.Anchor, null, UnitsTransform.GetUnitsSet(_doc));
            bolt.SetDefaultValues(type, material, diameter, set, length);

            var panel = new StackPanel();
            panel.Children.Add(bolt);
            var button = new System.Windows.Controls.Button();
            button.Content = "OK";
            button.Click += Btn_Click;
            button.Width = 40;
            panel.Children.Add(button);

            var window = new Window
            {
                Title = "Anchors",
                Content = panel,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
            };
            window.ShowDialog();

            // Values are read back however the window closed, so closing without OK still writes
            // the control's current values.
            type = bolt.Type;
            material = bolt.Material;
            diameter = bolt.Diameter;
            set = bolt.Set;
            length = bolt.Length;

            // The value is rebuilt in the same tilde form parsed above so the next edit can read
            // it. The display text uses spaces instead.
            property.value.value = type + sep + material + sep + diameter.ToString() + sep + set + sep + length.ToString();
            property.value.displayValue = type + " " + material + " " + diameter.ToString() + " " + set + " " + length.ToString();
        }

        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            // Closing the window that hosts the button ends ShowDialog in LoadAnchorsControl.
            Window window = Window.GetWindow(sender as System.Windows.Controls.Button);
            window.Close();
        }
    }

    /// <summary>
    /// Provides no tooltips: GetToolTip gives an empty string and every show and hide call returns
    /// false.
    /// </summary>
    public class ESFToolTipPresenter : IToolTipPresenter
    {
        private ESFToolTipPresenter()
        {
        }

        static ESFToolTipPresenter instance;
        public static ESFToolTipPresenter Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ESFToolTipPresenter();
                }

                return instance;
            }
        }

        #region IToolTipPresenter Members

        public object GetToolTip(string addInID, string propertyID)
        {
            return "";
        }

        public bool hideToolTip()
        {
            return false;
        }

        public bool showToolTip(IGroup group, IPropertiesPresenter presenter, double x, double y)
        {

            return false;
        }


        public bool showToolTip(IProperty property, IPropertiesPresenter presenter, double x, double y)
        {
            return false;
        }

        #endregion
    }
}
