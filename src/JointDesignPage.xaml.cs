/*
 * Shows the code-check page for one steel connection. It finds the Advance Steel joint behind the
 * Revit connection through the document's steel attachments. From that joint it fills the
 * design-module combo box, the status text, the short report and an embedded native torsor page.
 * Button clicks become change requests sent through the parent dialog's handler. Results come back
 * through the public UpdateUIAfter... methods, which reach this page because the constructor
 * registers it as ChangesFromRvt.CodeCheckUI; ReleaseHwnd removes that registration. The
 * _isDuringInitDialog flag stops event handlers from sending requests while the constructor sets
 * the initial values.
 */
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.Revit.DB;
using RvtDwgAddon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Dynamic;
using System.IO;
using System.Windows.Interop;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Controls.Primitives;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI;

namespace RvtSteelConnectionsUI
{
  /// <summary>
  /// Interaction logic for JointDesignPage.xaml
  /// </summary>
  public partial class JointDesignPage : UserControl, IDisposePage, RvtDwgAddon.IJointUINotifications
  {
    public JointDesignPage(Autodesk.Revit.DB.Document doc, JointDialog parent)
    {
      // The flag is raised before InitializeComponent, so selection events fired while the XAML
      // loads, or when FillItems sets SelectedItem, return early instead of sending requests.
      _isDuringInitDialog = true;
      InitializeComponent();

      _doc = doc;
      _parentDialog = parent;

      try
      {
        // If either call throws, the exception is swallowed and _nodesData keeps the empty list it
        // was initialized with, so the page still opens.
        Utils.BuildResultsAccess(SteelConnection.Analyser, doc);
        _nodesData = Utils.GetNodesData(SteelConnection.Analyser, _parentDialog.Handler.Connection, doc);
      }
      catch (Exception)
      {
      }
      // Order matters: FillItems sets _currentModule, the button states and both report paths,
      // which AddSimpleTorsorPage, UpdateStatus and UpdateShortReport then rely on.
      FillItems();
      ReadPrompts();
      AddSimpleTorsorPage();
      UpdateStatus();
      UpdateShortReport();

      _isDuringInitDialog = false;

      // Registers this page as the receiver of the update callbacks below; ReleaseHwnd sets it
      // back to null.
      RvtDwgAddon.ChangesFromRvt.CodeCheckUI = this;
    }

    /// <summary>
    /// Captions come from numbered prompts. "&amp;" becomes "_" because WPF marks access keys with
    /// an underscore.
    /// </summary>
    private void ReadPrompts()
    {
      cbUseDetailedTorsors.Content = Utils.ReadUPS_PRP(203).Replace("&", "_");
      btnTorsors.Content = Utils.ReadUPS_PRP(199).Replace("&", "_");
      btnCheck.Content = Utils.ReadUPS_PRP(208).Replace("&", "_");
      btnPresize.Content = Utils.ReadUPS_PRP(154).Replace("&", "_");
      btnReport.Content = Utils.ReadUPS_PRP(195).Replace("&", "_");
      // Trailing dots are trimmed before exactly "..." is added, so "Settings" and "Settings."
      // both become "Settings...".
      btnSettings.Content = Utils.ReadUPS_PRP(207).Replace("&", "_").TrimEnd('.') + "...";
      gbHypothesises.Header = Utils.ReadUPS_PRP(197);
      tbStatus.Text = Utils.ReadUPS_PRP(152);
      tbNSAModule.Text = Utils.ReadUPS_PRP(120634);
      gbCalcOptions.Header = Utils.ReadUPS_PRP(205);
    }

    /// <summary>
    /// Looks up the joint and asks it for its native design pages. Only the last page is hosted in
    /// spSimpleTorsors. The method runs again after settings, module or torsor-mode changes so the
    /// hosted page is rebuilt.
    /// </summary>
    private void AddSimpleTorsorPage()
    {
      SteelAttDocument sdoc = SteelModelManager.Instance.GetAttachments(_doc);
      if (sdoc != null)
      {
        using (FabricationTransaction ftran = new FabricationTransaction(_doc, true, "get AS connection info"))
        {
          var extd = sdoc.RevitLink;
          var jointHandle = extd.GetExtHandle(_parentDialog.Handler.Connection.Id);
          if (!string.IsNullOrEmpty(jointHandle))
          {
            var o1 = FilerObject.GetFilerObjectByHandle(jointHandle);
            if (o1 != null)
            {
              UserAutoConstructionObject joint = o1 as UserAutoConstructionObject;
              if (joint != null)
              {
                // One MemorySMJoint is created on first use and then reused; later lookups only
                // refresh its Joint.
                if (_memSMJoint == null)
                  _memSMJoint = new MemorySMJoint(joint, _doc, _parentDialog.Handler, _nodesData);
                else
                  _memSMJoint.Joint = joint;

                joint.GetConnectionDesignPages(_memSMJoint, out IntPtr[] pResults, out string[] names);
                if (pResults != null && names != null && pResults.Length == names.Length)
                {
                  // Every handle except the last is destroyed. For example, with four pages,
                  // handles 0 to 2 are destroyed and handle 3 is hosted.
                  for (int i = 0; i < pResults.Length - 1; ++i)
                    NativeMethods.DestroyWindow(pResults[i]);
                 
                  spSimpleTorsors.Children.Clear();
                  // The previous host gives up its window before the new one replaces it.
                  if (_simpleTorsorPage != null)
                    _simpleTorsorPage.ReleaseHwnd();

                  _simpleTorsorPage = new WPFControlHost(pResults[pResults.Length - 1]);
                  // The native page reports its automatic-values and detailed-torsors toggles as
                  // window messages, which this hook passes to ControlMsgFilter.
                  _simpleTorsorPage.HookMessages += ControlMsgFilter;
                  spSimpleTorsors.Children.Add(_simpleTorsorPage);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Reads the saved AutomaticValues flag from the module filer, whose key is the module name
    /// plus its standard. It then loads the available modules into a map from display name to
    /// internal name and selects the joint's current module.
    /// </summary>
    private void FillItems()
    {
      SteelAttDocument sdoc = SteelModelManager.Instance.GetAttachments(_doc);
      if (sdoc != null)
      {
        using (FabricationTransaction ftran = new FabricationTransaction(_doc, true, "fill items"))
        {
          var extd = sdoc.RevitLink;
          var jointHandle = extd.GetExtHandle(_parentDialog.Handler.Connection.Id);
          if (!string.IsNullOrEmpty(jointHandle))
          {
            var o1 = FilerObject.GetFilerObjectByHandle(jointHandle);
            if (o1 != null)
            {
              UserAutoConstructionObject joint = o1 as UserAutoConstructionObject;
              if (joint != null)
              {
                bool useAutomaticValues = false;
                var modFiler = joint.SaveNSAModuleFiler(joint.NSAModuleName + joint.NSAModuleStandard);
                if (modFiler != null)
                {
                  var automaticValuesItem = modFiler.ReadItem("AutomaticValues");
                  if (automaticValuesItem != null)
                    useAutomaticValues = Convert.ToBoolean(automaticValuesItem);
                }

                string errorDesc = string.Empty;
                joint.GetAvailableDesignModules(ref _designModulesMap, ref errorDesc);

                if (_designModulesMap != null && _designModulesMap.Count > 0)
                {
                  // Reverse lookup: finds the display key whose internal name matches the joint's
                  // module. If none matches, the next check falls back to the first key.
                  if (_designModulesMap.ContainsValue(joint.NSAModuleInternalName))
                    _currentModule = _designModulesMap.FirstOrDefault(x => x.Value == joint.NSAModuleInternalName).Key;

                  if (string.IsNullOrEmpty(_currentModule) || !_designModulesMap.ContainsKey(_currentModule))
                    _currentModule = _designModulesMap.Keys.ToList().FirstOrDefault();
                  cbDesignModules.ItemsSource = _designModulesMap.Keys;
                  cbDesignModules.SelectedItem = _currentModule;
                  // Presize is only offered for "AISC". Every other module forces automatic values
                  // off, so the torsor controls stay editable.
                  if(_currentModule == "AISC")
                    btnPresize.IsEnabled = true;
                  else
                  {
                    btnPresize.IsEnabled = false;
                    useAutomaticValues = false;
                  }
                  cbUseDetailedTorsors.IsChecked = joint.UseDetailedTorsors;
                  // updateJoint is false here, so the initial state is only shown and no request
                  // is sent.
                  EnableTorsorsButtons(useAutomaticValues, false);

                  // Two paths are kept: the default call gives the short report shown in the text
                  // box, and the false argument gives the full report opened by the Report button.
                  _shortReportFileName = joint.GetLastReportFilename();
                  _reportFileName = joint.GetLastReportFilename(false);
                }
              }
            }
          }
        }
      }
    }

    private void UpdateShortReport()
    {
      // The text is cleared first, so a missing file leaves the box empty.
      tbShortReport.Text = string.Empty;
      if (File.Exists(_shortReportFileName))
      {
        using (StreamReader reader = new StreamReader(_shortReportFileName))
        {
          tbShortReport.Text = reader.ReadToEnd();
          reader.Close();
        }
      }
    }

    /// <summary>
    /// With automatic values, both torsor controls are disabled. Otherwise the checkbox is enabled
    /// and the Torsors button follows its check state. With updateJoint set, the current check
    /// state is also sent as a request.
    /// </summary>
    private void EnableTorsorsButtons(bool useAutomaticValues, bool updateJoint = true)
    {
      if (useAutomaticValues)
      {
        cbUseDetailedTorsors.IsEnabled = false;
        btnTorsors.IsEnabled = false;
      }
      else
      {
        cbUseDetailedTorsors.IsEnabled = true;
        btnTorsors.IsEnabled = (cbUseDetailedTorsors.IsChecked == true);
      }

      if (updateJoint)
      {
        // No request is sent during initialization or when the map holds fewer than two modules.
        if (_isDuringInitDialog || _designModulesMap.Count < 2)
          return;

        if (_parentDialog != null && _parentDialog.Handler.Connection != null)
        {
          _currentModule = cbDesignModules.SelectedItem.ToString();
          ChangeUseDetailedTorsors(cbUseDetailedTorsors.IsChecked == true ? 1 : 0);
        }
      }
    }

    private void UpdateStatus()
    {
      // Maps the handler's CheckStatus to coloured text. Any value other than OK or not OK shows
      // the red "no status" prompt.
      switch (_parentDialog.Handler.CheckStatus)
      {
      case UserAutoConstructionObject.NodeStatus.NSS_OK:
            tbStatusText.Foreground = Brushes.Green;
            tbStatusText.Text = Utils.ReadUPS_PRP(191); // Ok;
            break;
      case UserAutoConstructionObject.NodeStatus.NSS_NOK:
            tbStatusText.Foreground = Brushes.Red;
            tbStatusText.Text = Utils.ReadUPS_PRP(192); // Not ok;
            break;
        default:
            tbStatusText.Foreground = Brushes.Red;
            tbStatusText.Text = Utils.ReadUPS_PRP(190); // no status
            break;
      }
    }

    /// <summary>
    /// Handles the custom messages from the hosted native page. WM_USE_AUTOMATIC_VALS disables the
    /// torsor controls and sends the detailed-torsors flag to the joint. WM_USE_DETAIL_TORSORS
    /// re-enables them without a request. handled reports whether the message was consumed, and the
    /// return value is always IntPtr.Zero.
    /// </summary>
    private IntPtr ControlMsgFilter(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
      switch (msg)
      {
      case WM_USE_AUTOMATIC_VALS:
      {
        EnableTorsorsButtons(true);
        handled = true;
      }
      break;
      case WM_USE_DETAIL_TORSORS:
      {
        EnableTorsorsButtons(false, false);
        handled = true;
      }
      break;
      default:
        handled = false;
        break;
      }

      return IntPtr.Zero;
    }

    /// <summary>
    /// Sends a module-name change with the internal name (the map value) of the selected display
    /// key. The result comes back through UpdateUIAfterDesignModuleChanged.
    /// </summary>
    private void SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (_isDuringInitDialog || _designModulesMap.Count < 2)
        return;

      if (_parentDialog != null && _parentDialog.Handler.Connection != null)
      {
        _currentModule = cbDesignModules.SelectedItem.ToString();
        SteelAttDocument sdoc = SteelModelManager.Instance.GetAttachments(_doc);
        if (sdoc != null)
        {
          var extd = sdoc.RevitLink;
          // The identifier is resolved in two steps: the Revit connection id gives the Advance
          // Steel handle, and the handle gives the unique id the change request uses.
          var uniqueId = extd.GetExtUniqueId(extd.GetExtHandle(_parentDialog.Handler.Connection.Id));
          var info = new RvtDwgAddon.ChangesFromRvt.ChangeInfo()
          {
            ASUniqueID = uniqueId,
            type = RvtDwgAddon.SteelElementChangeType.kChangeNSAModuleName,
            paramValue = new StringParameterValue(_designModulesMap[_currentModule])
          };

          _parentDialog.Handler.MakeRequest(RequestId.UpdateParameters, info);
        }
      }
    }

    private void Report_Click(object sender, RoutedEventArgs e)
    {
      if (_isDuringInitDialog)
        return;

      if (File.Exists(_reportFileName))
      {
        // Opens the full report in the application the shell links to its file type. Nothing
        // happens when the file does not exist.
        System.Diagnostics.Process.Start(_reportFileName);
      }
    }

    private void Presize_Click(object sender, RoutedEventArgs e)
    {
      if (_isDuringInitDialog)
        return;

      SteelAttDocument sdoc = SteelModelManager.Instance.GetAttachments(_doc);
      if (sdoc != null)
      { 
        var extd = sdoc.RevitLink;
        var uniqueId = extd.GetExtUniqueId(extd.GetExtHandle(_parentDialog.Handler.Connection.Id));
        var info = new RvtDwgAddon.ChangesFromRvt.ChangeInfo()
        {
          ASUniqueID = uniqueId,
          type = RvtDwgAddon.SteelElementChangeType.kPresizing
        };
        // Presize and Check send the same request id and differ only in the change type. Both
        // results return through UpdateUIAfterCheckOrPresize.
        _parentDialog.Handler.MakeRequest(RequestId.UpdateCodeCheckParameters, info);
      }
    }

    private void Check_Click(object sender, RoutedEventArgs e)
    {
      if (_isDuringInitDialog)
        return;

      SteelAttDocument sdoc = SteelModelManager.Instance.GetAttachments(_doc);
      if (sdoc != null)
      {
        var extd = sdoc.RevitLink;
        var uniqueId = extd.GetExtUniqueId(extd.GetExtHandle(_parentDialog.Handler.Connection.Id));
        var info = new RvtDwgAddon.ChangesFromRvt.ChangeInfo()
        {
          ASUniqueID = uniqueId,
          type = RvtDwgAddon.SteelElementChangeType.kCheck
        };
        _parentDialog.Handler.MakeRequest(RequestId.UpdateCodeCheckParameters, info);
      }
    }

    /// <summary>
    /// Shows every native page between the first (settings) and the last (already hosted in
    /// spSimpleTorsors) in a modal window. At least two names are required.
    /// </summary>
    private void Torsors_Click(object sender, RoutedEventArgs e)
    {
      if (_isDuringInitDialog)
        return;

      SteelAttDocument sdoc = SteelModelManager.Instance.GetAttachments(_doc);
      if (sdoc != null)
      {
        using (FabricationTransaction ftran = new FabricationTransaction(_doc, true, "get connection data"))
        {
          var extd = sdoc.RevitLink;
          var jointHandle = extd.GetExtHandle(_parentDialog.Handler.Connection.Id);
          if (!string.IsNullOrEmpty(jointHandle))
          {
            var o1 = FilerObject.GetFilerObjectByHandle(jointHandle);
            if (o1 != null)
            {
              UserAutoConstructionObject joint = o1 as UserAutoConstructionObject;
              if (joint != null)
              {
                if (_memSMJoint == null)
                  _memSMJoint = new MemorySMJoint(joint, _doc, _parentDialog.Handler, _nodesData);
                else
                  _memSMJoint.Joint = joint;
                
                joint.GetConnectionDesignPages(_memSMJoint, out IntPtr[] pResults, out string[] names);
                if (pResults != null && names != null && pResults.Length == names.Length && names.Length > 1)
                {
                  List<WPFControlHost> pages = new List<WPFControlHost>();
                  List<string> pageNames = new List<string>();
                  // With four pages, only indices 1 and 2 are shown.
                  for (int i = 1; i < pResults.Length - 1 /*latest torsors page already added as content in the spSimpleTorsor*/; ++i)
                  {
                    pages.Add(new WPFControlHost(pResults[i]));
                    pageNames.Add(names[i]);
                  }

                  // The title is names[1] with every "1" removed. The window is 340 by 530 and
                  // uses a scroll viewer.
                  ContainerWindow dlg = new ContainerWindow(Utils.GetParentWindowHandle(this), pages, pageNames, names[1].Replace("1", ""), 340, 530, true /*scrollviewer*/);
                  if (dlg != null)
                  {
                    // The save-on-demand flag is set only while the dialog is open. OK saves the
                    // edited efforts, Cancel resets them.
                    _memSMJoint.SaveEffortsOnDemand = true;
                    if (dlg.ShowDialog() == true)
                      _memSMJoint.SaveEffortsData(null, "");
                    else
                      _memSMJoint.ResetEfforts();

                    _memSMJoint.SaveEffortsOnDemand = false;
                  }

                  // Every handle from this call is destroyed afterwards, including the first and
                  // last, which this dialog did not show.
                  foreach (IntPtr pRes in pResults)
                    NativeMethods.DestroyWindow(pRes);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Shows native page 0 alone in a 400 by 500 window without scrolling. OK saves the
    /// module-specific data, then all handles are destroyed and the embedded torsor page is rebuilt
    /// to match the new settings.
    /// </summary>
    private void Settings_Click(object sender, RoutedEventArgs e)
    {
      if (_isDuringInitDialog)
        return;

      SteelAttDocument sdoc = SteelModelManager.Instance.GetAttachments(_doc);
      if (sdoc != null)
      {
        using (FabricationTransaction ftran = new FabricationTransaction(_doc, true, "get connection data"))
        {
          var extd = sdoc.RevitLink;
          var jointHandle = extd.GetExtHandle(_parentDialog.Handler.Connection.Id);
          if (!string.IsNullOrEmpty(jointHandle))
          {
            var o1 = FilerObject.GetFilerObjectByHandle(jointHandle);
            if (o1 != null)
            {
              UserAutoConstructionObject joint = o1 as UserAutoConstructionObject;
              if (joint != null)
              {
                if (_memSMJoint == null)
                  _memSMJoint = new MemorySMJoint(joint, _doc, _parentDialog.Handler, _nodesData);
                else
                  _memSMJoint.Joint = joint;
                
                joint.GetConnectionDesignPages(_memSMJoint, out IntPtr[] pResults, out string[] names);
                if (pResults != null && names != null && pResults.Length == names.Length && names.Length > 0)
                {
                  ContainerWindow dlg = new ContainerWindow(Utils.GetParentWindowHandle(this), new List<WPFControlHost>() { new WPFControlHost(pResults[0]) }, new List<string>() { names[0] }, names[0], 400, 500, false);
                  if (dlg != null)
                  {
                    _memSMJoint.SaveNSAModuleSpecificDataOnDemand = true;
                    if (dlg.ShowDialog() == true)
                      _memSMJoint.SaveData();

                    _memSMJoint.SaveNSAModuleSpecificDataOnDemand = false;
                  }

                  foreach (IntPtr pRes in pResults)
                    NativeMethods.DestroyWindow(pRes);
                  AddSimpleTorsorPage();
                }
              }
            }
          }
        }
      }
    }

    private void UseDetailedTorsors_Click(object sender, RoutedEventArgs e)
    {
      if (_isDuringInitDialog)
        return;

      CheckBox cb = sender as CheckBox;
      if (cb != null)
      {
        // Checked sends 1, unchecked sends 0. The result returns through
        // UpdateUIAfterUseDetailedTorsorsChanged.
        ChangeUseDetailedTorsors(cb.IsChecked == true ? 1 : 0);
      }
    }

    private void ChangeUseDetailedTorsors(int newVal)
    {
      SteelAttDocument sdoc = SteelModelManager.Instance.GetAttachments(_doc);
      if (sdoc != null)
      {
        var extd = sdoc.RevitLink;
        var uniqueId = extd.GetExtUniqueId(extd.GetExtHandle(_parentDialog.Handler.Connection.Id));
        var info = new RvtDwgAddon.ChangesFromRvt.ChangeInfo()
        {
          ASUniqueID = uniqueId,
          type = RvtDwgAddon.SteelElementChangeType.kChangeUseDetailedTorsor,
          paramValue = new IntegerParameterValue(newVal)
        };
        _parentDialog.Handler.MakeRequest(RequestId.UpdateCodeCheckParameters, info);
      }
    }

    /// <summary>
    /// Releases the hosted native window and removes this page as the callback receiver.
    /// </summary>
    public void ReleaseHwnd()
    {
      if (_simpleTorsorPage != null)
        _simpleTorsorPage.ReleaseHwnd();

      RvtDwgAddon.ChangesFromRvt.CodeCheckUI = null;
    }

    /// <summary>
    /// Repeats the AISC rule from FillItems using the _currentModule set in SelectionChanged. It
    /// stores the new report paths, then rebuilds the torsor page, status and short report.
    /// </summary>
    public void UpdateUIAfterDesignModuleChanged(bool useAutomaticValues, bool useDetailedTorsors, string reportFileName, string shortReportFileName)
    {
      if (_currentModule == "AISC")
        btnPresize.IsEnabled = true;
      else
      {
        btnPresize.IsEnabled = false;
        useAutomaticValues = false;
      }
      cbUseDetailedTorsors.IsChecked = useDetailedTorsors;
      EnableTorsorsButtons(useAutomaticValues, false);

      _shortReportFileName = shortReportFileName;
      _reportFileName = reportFileName;

      AddSimpleTorsorPage();
      UpdateStatus();
      UpdateShortReport();
    }

    public void UpdateUIAfterCheckOrPresize(bool codeCheckPassed, string reportFileName, string shortReportFileName)
    {
      _reportFileName = reportFileName;
      _shortReportFileName = shortReportFileName;

      // The result is stored on the handler, which UpdateStatus reads, so the status stays correct
      // after the page is rebuilt.
      _parentDialog.Handler.CheckStatus = codeCheckPassed ? UserAutoConstructionObject.NodeStatus.NSS_OK : UserAutoConstructionObject.NodeStatus.NSS_NOK;
      UpdateStatus();

      UpdateShortReport();
    }

    public void UpdateUIAfterUseDetailedTorsorsChanged(int useDetailedTorsors)
    {
      // Only the value 1 enables the Torsors button.
      btnTorsors.IsEnabled = (useDetailedTorsors == 1);
      AddSimpleTorsorPage();
    }

    private const int WM_USER = 0x400;
    /// <summary>
    /// Message ids the native page sends; ControlMsgFilter matches them.
    /// </summary>
    private const int WM_USE_AUTOMATIC_VALS = 0x901;
    private const int WM_USE_DETAIL_TORSORS = 0x902;

    /// <summary>
    /// Maps a display name to the module's internal name.
    /// </summary>
    Dictionary<string, string> _designModulesMap;
    /// <summary>
    /// Display key (not internal name) of the selected module.
    /// </summary>
    string _currentModule;
    string _shortReportFileName;
    string _reportFileName;
    Autodesk.Revit.DB.Document _doc;
    JointDialog _parentDialog;
    List<RvtDwgAddon.NodeData> _nodesData = new List<RvtDwgAddon.NodeData>();
    /// <summary>
    /// Host of the embedded torsor page; it is replaced on each AddSimpleTorsorPage call.
    /// </summary>
    WPFControlHost _simpleTorsorPage;
    MemorySMJoint _memSMJoint;
    /// <summary>
    /// True only while the constructor runs.
    /// </summary>
    bool _isDuringInitDialog;
  }
}
