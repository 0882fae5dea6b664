using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.SteelConnections;
using Autodesk.Revit.DB;
using RvtDwgAddon;

namespace RvtSteelConnectionsUI
{
    /// <summary>
    /// Modeless dialog of one connection: the joint's own parameter pages, as the engine hands them
    /// out, and the design page when the engine can check the joint.
    /// </summary>
    public partial class JointDialog : Window
    {
        /// <summary>
        /// Private message a joint page sends when a value typed into it is not valid.
        /// </summary>
        const int WM_INVALID_PARAMETER = 0x903;

        SteelConnectionPagesHandler _handler;
        List<UIElement> _pages = new List<UIElement>();

        public JointDialog(SteelConnectionPagesHandler handler, Document doc)
        {
            InitializeComponent();
            _handler = handler;

            // The anchor picker of the parameter pages reads its units from this document.
            ESFContentProvider.Instance.Doc = doc;

            SteelAttDocument sdoc = SteelModelManager.Instance.GetAttachments(doc);
            if (sdoc == null)
                return;

            PaletteItem connectionType = null;
            using (FabricationTransaction ftran = new FabricationTransaction(doc, true, "get AS connection pages"))
            {
                UserAutoConstructionObject joint = FilerObject.GetFilerObjectByHandle(sdoc.RevitLink.GetExtHandle(handler.ConnectionId)) as UserAutoConstructionObject;
                if (joint == null)
                    return;

                joint.GetConnectionPages(out IntPtr[] pResults, out string[] names);
                if (pResults == null || names == null || pResults.Length != names.Length)
                    return;

                for (int i = 0; i < pResults.Length; ++i)
                {
                    WPFControlHost page = new WPFControlHost(pResults[i]);
                    page.HookMessages += PageMsgFilter;
                    AddPage(page, names[i]);
                }

                connectionType = ConnectionTypesContainer.GetStructuralConnectionData(joint.NewRuleTypeRunName);
                Title = connectionType != null ? connectionType.Description : joint.NewRuleTypeRunName;
            }

            // The design page opens its own fabrication transactions, so it is built after this one ends.
            if (connectionType != null && Utils.HasCodeCheckEngine(connectionType.Command))
                AddPage(new JointDesignPage(doc, this), Utils.ReadUPS_PRP(205));

            IsValid = true;
            if (_pages.Count > 0)
                lbPages.SelectedIndex = 0;
        }

        public SteelConnectionPagesHandler Handler
        {
            get { return _handler; }
        }

        /// <summary>
        /// False when the connection's joint or its pages could not be had; such a dialog is not shown.
        /// </summary>
        public bool IsValid { get; private set; }

        /// <summary>
        /// Releases every page; with closeDialog set, the dialog is closed as well.
        /// </summary>
        public void ClearPages(bool closeDialog)
        {
            ccPage.Content = null;
            lbPages.Items.Clear();
            foreach (UIElement page in _pages)
            {
                IDisposePage disposePage = page as IDisposePage;
                if (disposePage != null)
                    disposePage.ReleaseHwnd();
            }
            _pages.Clear();

            if (closeDialog)
                Close();
        }

        void AddPage(UIElement page, string name)
        {
            _pages.Add(page);
            // The prompts use '&' as the access key marker, which a list item shows as it is.
            lbPages.Items.Add(name.Replace("&", ""));
        }

        void Pages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = lbPages.SelectedIndex;
            ccPage.Content = index >= 0 && index < _pages.Count ? _pages[index] : null;
        }

        /// <summary>
        /// The invalid-value warning is queued as a request, so it is shown once access is granted
        /// and not from inside the page's own message handling.
        /// </summary>
        IntPtr PageMsgFilter(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_INVALID_PARAMETER)
            {
                _handler.MakeRequest(RequestId.PostInvalidParamWarning, null);
                handled = true;
            }
            return IntPtr.Zero;
        }
    }
}
