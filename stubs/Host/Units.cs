// Stand-in for the CAD host's document units (Autodesk.Revit.DB): per unit type, the display unit
// and the accuracy of the document's format options.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum UnitSystem { Metric, Imperial }

    /// <summary>
    /// Revit's UnitType has many more members; every member of this smaller enum gets its options
    /// in the Units constructor, so GetFormatOptions finds all of them.
    /// </summary>
    public enum UnitType { UT_Length, UT_Area, UT_Volume, UT_Angle, UT_Force, UT_Moment, UT_Stress, UT_Section_Modulus, UT_Moment_of_Inertia }

    public enum DisplayUnitType { DUT_FEET_FRACTIONAL_INCHES, DUT_DECIMAL_FEET, DUT_DECIMAL_INCHES, DUT_FRACTIONAL_INCHES, DUT_METERS, DUT_DECIMETERS, DUT_CENTIMETERS, DUT_MILLIMETERS, DUT_METERS_CENTIMETERS, DUT_DECIMAL_DEGREES, DUT_DEGREES_AND_MINUTES, DUT_RADIANS, DUT_GRADS, DUT_SQUARE_FEET, DUT_SQUARE_INCHES, DUT_SQUARE_METERS, DUT_SQUARE_CENTIMETERS, DUT_SQUARE_MILLIMETERS, DUT_ACRES, DUT_HECTARES, DUT_CUBIC_YARDS, DUT_CUBIC_FEET, DUT_CUBIC_INCHES, DUT_CUBIC_METERS, DUT_CUBIC_CENTIMETERS, DUT_CUBIC_MILLIMETERS, DUT_LITERS, DUT_GALLONS_US, DUT_NEWTONS, DUT_DECANEWTONS, DUT_KILONEWTONS, DUT_KIPS, DUT_KILOGRAMS_FORCE, DUT_TONNES_FORCE, DUT_POUNDS_FORCE, DUT_MEGANEWTONS, DUT_DECANEWTON_METERS, DUT_KILONEWTON_METERS, DUT_KIP_FEET, DUT_KILOGRAM_FORCE_METERS, DUT_TONNE_FORCE_METERS, DUT_POUND_FORCE_FEET, DUT_NEWTON_METERS, DUT_MEGANEWTON_METERS, DUT_INCHES_TO_THE_FOURTH_POWER, DUT_FEET_TO_THE_FOURTH_POWER, DUT_METERS_TO_THE_FOURTH_POWER, DUT_CENTIMETERS_TO_THE_FOURTH_POWER, DUT_MILLIMETERS_TO_THE_FOURTH_POWER, DUT_DECANEWTONS_PER_SQUARE_METER, DUT_NEWTONS_PER_SQUARE_MILLIMETER, DUT_KILONEWTONS_PER_SQUARE_METER, DUT_KIPS_PER_SQUARE_INCH, DUT_KIPS_PER_SQUARE_FOOT, DUT_KILOGRAMS_FORCE_PER_SQUARE_METER, DUT_TONNES_FORCE_PER_SQUARE_METER, DUT_NEWTONS_PER_SQUARE_METER, DUT_KILONEWTONS_PER_SQUARE_MILLIMETER, DUT_KILONEWTONS_PER_SQUARE_CENTIMETER, DUT_PASCALS, DUT_MEGAPASCALS, DUT_BARS, DUT_DECANEWTONS_PER_METER, DUT_KILOGRAMS_FORCE_PER_METER, DUT_TONNES_FORCE_PER_METER }

    public class FormatOptions
    {
        public FormatOptions(DisplayUnitType displayUnits, double accuracy)
        {
            DisplayUnits = displayUnits;
            Accuracy = accuracy;
        }

        public DisplayUnitType DisplayUnits { get; set; }
        public double Accuracy { get; set; }
    }

    public class Units
    {
        readonly Dictionary<UnitType, FormatOptions> _options = new Dictionary<UnitType, FormatOptions>();

        /// <summary>A new document's units: the host's defaults of the given system.</summary>
        public Units(UnitSystem system)
        {
            bool metric = system == UnitSystem.Metric;
            SetFormatOptions(UnitType.UT_Length, metric ? new FormatOptions(DisplayUnitType.DUT_MILLIMETERS, 1) : new FormatOptions(DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES, 1.0 / 96));
            SetFormatOptions(UnitType.UT_Area, new FormatOptions(metric ? DisplayUnitType.DUT_SQUARE_METERS : DisplayUnitType.DUT_SQUARE_FEET, 0.01));
            SetFormatOptions(UnitType.UT_Volume, new FormatOptions(metric ? DisplayUnitType.DUT_CUBIC_METERS : DisplayUnitType.DUT_CUBIC_FEET, 0.01));
            SetFormatOptions(UnitType.UT_Angle, new FormatOptions(DisplayUnitType.DUT_DECIMAL_DEGREES, 0.01));
            SetFormatOptions(UnitType.UT_Force, new FormatOptions(metric ? DisplayUnitType.DUT_KILONEWTONS : DisplayUnitType.DUT_KIPS, 0.01));
            SetFormatOptions(UnitType.UT_Moment, new FormatOptions(metric ? DisplayUnitType.DUT_KILONEWTON_METERS : DisplayUnitType.DUT_KIP_FEET, 0.01));
            SetFormatOptions(UnitType.UT_Stress, new FormatOptions(metric ? DisplayUnitType.DUT_MEGAPASCALS : DisplayUnitType.DUT_KIPS_PER_SQUARE_INCH, 0.1));
            SetFormatOptions(UnitType.UT_Section_Modulus, new FormatOptions(metric ? DisplayUnitType.DUT_CUBIC_CENTIMETERS : DisplayUnitType.DUT_CUBIC_INCHES, 0.01));
            SetFormatOptions(UnitType.UT_Moment_of_Inertia, new FormatOptions(metric ? DisplayUnitType.DUT_CENTIMETERS_TO_THE_FOURTH_POWER : DisplayUnitType.DUT_INCHES_TO_THE_FOURTH_POWER, 0.01));
        }

        public FormatOptions GetFormatOptions(UnitType unitType)
        {
            return _options[unitType];
        }

        /// <summary>
        /// Any options are stored here, even a display unit that doesn't fit the unit type, unlike
        /// Revit, which rejects such options with an exception.
        /// </summary>
        public void SetFormatOptions(UnitType unitType, FormatOptions options)
        {
            _options[unitType] = options;
        }
    }
}
