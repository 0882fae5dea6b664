/*
 * A WPF dialog that hosts a list of WPFControlHost pages. In property-sheet style it builds one
 * button per prompt in a left column, and clicking a button shows the page whose index is stored
 * in that button's Tag. Otherwise the left column and splitter are collapsed and only the first
 * page is shown. The OK/Cancel handler sends a close message to the first page's child window and
 * then closes the dialog with a DialogResult. Escape closes it with false.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Linq;
using System;

namespace RvtSteelConnectionsUI
{
    /// <summary>
    /// Interaction logic for ContainerWindow.xaml
    /// </summary>
    public partial class ContainerWindow : Window
    {
        /// <summary>
        /// Message codes sent to the first hosted page's ChildHwnd: WM_OK when the clicked button's
        /// Tag parses to 0, and WM_CANCEL for any other integer Tag.
        /// </summary>
        const int WM_OK = 0x802;
        const int WM_CANCEL = 0x801;

        /// <summary>
        /// Pages in prompt order, so index i pairs with _Prompts[i] and with the page button whose
        /// Tag is i.
        /// </summary>
        List<WPFControlHost> _HostControlPages;
        List<Button> _Buttons = new List<Button>();
        List<string> _Prompts = new List<string>();
        bool _DisplayPropSheetStyle = true;

        public ContainerWindow(System.IntPtr owner, List<WPFControlHost> hostControl, List<string> prompts, string title, double height, double width, bool bDisplayPropSheetStyle)
        {
            InitializeComponent();
            // Set before the size is computed, because property-sheet style enlarges the window to
            // make room for the page list.
            _DisplayPropSheetStyle = bDisplayPropSheetStyle;
            _Prompts = prompts;
            _HostControlPages = hostControl;

            spContent.Children.Clear();

            if (!string.IsNullOrEmpty(title))
                this.Title = title;

            // NaN keeps the size from the XAML; otherwise property-sheet style adds a margin, e.g.
            // a requested 300 by 400 becomes 345 by 490.
            if (!double.IsNaN(height))
                this.Height = height + (_DisplayPropSheetStyle ? 45 : 0);

            if (!double.IsNaN(width))
                this.Width = width + (_DisplayPropSheetStyle ? 90 : 0);

            // set window parent 
            if (owner != IntPtr.Zero)
            {
                // Setting the native owner handle ties this WPF window to the host window, which
                // is not a WPF window.
                var wih = new System.Windows.Interop.WindowInteropHelper(this);
                wih.Owner = owner;
            }

            this.KeyDown += OnKeyDown;

            // Pages are built after the window size and owner are set, and the first page is
            // activated as part of this step.
            InitializePages();
            // The OK and Cancel captions come from Utils.ReadUPS_PRP, which is called with the
            // numeric codes shown.
            btnOK.Content = Utils.ReadUPS_PRP(21016);
            btnCancel.Content = Utils.ReadUPS_PRP(21017);
        }

        void InitializePages()
        {
            if (_DisplayPropSheetStyle)
            {
                ScrollViewer pageScrollViewer = new ScrollViewer();
                pageScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

                // create page buttons
                for (int i = 0; i < _Prompts.Count; i++)
                {
                    Button pageBtn = new Button();
                    pageBtn.Click += btn_Click;
                    pageBtn.Template = Resources["ButtonTemplate_Page"] as ControlTemplate;
                    // A doubled "&&" in a prompt is shown as a single "&", e.g. "Bolts && Welds"
                    // becomes "Bolts & Welds".
                    pageBtn.Content = _Prompts[i].Replace("&&", "&");
                    // The Tag holds the page index; ActivatePage parses it back to pick
                    // _HostControlPages[tag].
                    pageBtn.Tag = i;

                    _Buttons.Add(pageBtn);
                    spPanelPagesGroups.Children.Add(pageBtn);
                }
                pageScrollViewer.Content = spPanelPagesGroups;

                if (_Buttons.Count > 0)
                {
                    Button pageBtn = _Buttons[0];
                    // Layout has not run yet, so the button is measured first and its desired width
                    // is used; ActualWidth would still be 0.
                    pageBtn.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    // The column is sized from the first button plus 50, e.g. a desired width of
                    // 120 gives a 170-wide column.
                    gcLeftColumn.Width = new GridLength(pageBtn.DesiredSize.Width + 50);
                    ActivatePage(pageBtn);
                }
            }
            else
            {
                // Without the page list the column shrinks to its content and the splitter is
                // hidden, so only the first page is visible.
                gcLeftColumn.MinWidth = 0;
                gcLeftColumn.Width = GridLength.Auto;
                gsSplitter.Visibility = System.Windows.Visibility.Collapsed;

                if (_HostControlPages != null)
                    spContent.Children.Add(_HostControlPages[0]);
            }
        }

        void btn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Button pageBtn = sender as Button;
            ActivatePage(pageBtn);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // DialogResult is set before Close so the caller of ShowDialog receives false;
                // Handled stops further key processing.
                DialogResult = false;
                Close();
                e.Handled = true;
            }
        }

        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            // Defaults to accepted, so a button with no parseable Tag, or a window with no pages,
            // closes with true and sends no message.
            bool accepted = true;

            if (button != null && _HostControlPages != null)
            {
                int messageCode = -1;
                if (button.Tag != null && int.TryParse(button.Tag.ToString(), out messageCode))
                {
                    // A Tag of 0 marks the OK button, and any other integer counts as cancel.
                    accepted = messageCode == 0;

                    // Only the first page is told about OK or Cancel, including in property-sheet
                    // style.
                    NativeMethods.SendMessage(_HostControlPages[0].ChildHwnd, messageCode == 0 ? WM_OK : WM_CANCEL, IntPtr.Zero, IntPtr.Zero);
                }
            }
            DialogResult = accepted;
            Close();
        }

        void ActivatePage(Button curBtn)
        {
            if (curBtn != null)
            {
                curBtn.Template = Resources["ButtonTemplatePressed_Page"] as ControlTemplate;
                // Each Tag is a separately boxed int, so this reference comparison excludes only
                // the clicked button; every other button is reset, which leaves exactly one button
                // looking pressed.
                var collection = _Buttons.Where(x => x.Tag != curBtn.Tag);
                foreach (var btn in collection)
                {
                    btn.Template = Resources["ButtonTemplate_Page"] as ControlTemplate;
                }
                int tag = -1;
                if (curBtn.Tag != null && int.TryParse(curBtn.Tag.ToString(), out tag))
                {
                    // The content panel is cleared first so it holds only the selected page.
                    spContent.Children.Clear();
                    spContent.Children.Add(_HostControlPages[tag]);
                }

            }
        }
    }
}
