// Stand-in for the steel engine's properties framework (PropertiesFramework: what an add-in provides
// to the property grid) and its bolt picker control (ASControls, a WPF control).
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;

namespace PropertiesFramework
{
    public interface IPropertyDefinition
    {
        string ID { get; }
    }

    public class PropertyValue
    {
        public object value { get; set; }
        public string displayValue { get; set; }
    }

    public interface IProperty
    {
        IPropertyDefinition Definition { get; }
        PropertyValue value { get; }
    }

    public interface IGroup
    {
    }

    public interface IPropertiesPresenter
    {
    }

    public interface IControlContentProvider
    {
        void externalControl(string addInID, ref IProperty property);
        Dictionary<string, string> getListValues(string addInID, string listID, string dependencyValue = null);
    }

    public interface IToolTipPresenter
    {
        object GetToolTip(string addInID, string propertyID);
        bool hideToolTip();
        bool showToolTip(IGroup group, IPropertiesPresenter presenter, double x, double y);
        bool showToolTip(IProperty property, IPropertiesPresenter presenter, double x, double y);
    }

    public interface IAddinProviders
    {
        IControlContentProvider GetContentProvider();
        IToolTipPresenter GetToolTipPresenter();
    }
}

namespace ASControls
{
    /// <summary>Lets the user edit a bolt or anchor: type, material, diameter, set and length.</summary>
    public class ASBoltControl : UserControl
    {
        public enum BoltType { Bolt, Anchor }

        readonly TextBox[] _boxes = new TextBox[5];

        public ASBoltControl(BoltType boltType, object owner, Autodesk.AdvanceSteel.DotNetRoots.Units.UnitsSet units)
        {
            var panel = new StackPanel();
            string[] labels = { "Type", "Material", "Diameter", "Set", "Length" };
            for (int i = 0; i < _boxes.Length; i++)
            {
                panel.Children.Add(new Label { Content = labels[i] });
                panel.Children.Add(_boxes[i] = new TextBox());
            }
            Content = panel;
        }

        public string Type { get { return _boxes[0].Text; } }
        public string Material { get { return _boxes[1].Text; } }
        public double Diameter { get { return ReadNumber(_boxes[2]); } }
        public string Set { get { return _boxes[3].Text; } }
        public double Length { get { return ReadNumber(_boxes[4]); } }

        public void SetDefaultValues(string type, string material, double diameter, string set, double length)
        {
            _boxes[0].Text = type;
            _boxes[1].Text = material;
            _boxes[2].Text = diameter.ToString(CultureInfo.CurrentCulture);
            _boxes[3].Text = set;
            _boxes[4].Text = length.ToString(CultureInfo.CurrentCulture);
        }

        static double ReadNumber(TextBox box)
        {
            double value;
            return double.TryParse(box.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) ? value : 0;
        }
    }
}
