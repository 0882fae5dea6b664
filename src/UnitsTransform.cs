/*
 * Converts the display-unit settings of a Revit document into an Advance Steel UnitsSet. FillUnits
 * loads static tables that map each Revit DisplayUnitType to an engine unit, an engine
 * representation and a precision table keyed by 1/Accuracy, and Clear empties every one of them.
 * GetUnitsSet walks a fixed list of rows, one per engine unit type, and seeds each with a default
 * unit, representation and precision. It then hands each row to GetASUnit, which replaces each
 * part whose lookup succeeds, using the document's FormatOptions. The tables are static and shared
 * by all callers, so FillUnits must run before GetUnitsSet, and a second FillUnits needs Clear
 * first because Dictionary.Add throws on a key already present.
 */
using System;
using System.Collections.Generic;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.Revit.DB;

namespace RvtSteelConnectionsUI
{
    //! Class to convert units from revit to AS=
    public class UnitsTransform
    {
        private static UnitsSet astUnitsManager = new UnitsSet();

        //Revit unit to Advance Steel unit map for section modulus
        private static Dictionary<DisplayUnitType, Unit.eSystemUnits> m_SystemUnit_SectionModulus = new Dictionary<DisplayUnitType, Unit.eSystemUnits>();

        //Revit unit to Advance Steel unit map
        private static Dictionary<DisplayUnitType, Unit.eSystemUnits> m_SystemUnit = new Dictionary<DisplayUnitType, Unit.eSystemUnits>();

        //Revit unit to Advance Steel unit representation map
        private static Dictionary<DisplayUnitType, Unit.eSystemRepresentation> m_SystRepr = new Dictionary<DisplayUnitType, Unit.eSystemRepresentation>();

        //Revit unit to Advance Steel unit precision map
        private static Dictionary<DisplayUnitType, Dictionary<int, Unit.eUnitsPrecision>> m_UnitsPrec = new Dictionary<DisplayUnitType, Dictionary<int, Unit.eUnitsPrecision>>();
        /// <summary>
        /// Each precision table from here down maps the integer part of 1/Accuracy, taken from a
        /// Revit FormatOptions, to an engine precision. For example, an accuracy of 0.01 gives 100,
        /// which in this table selects kDistanceMetric00. The tables are filled by FillUnits and
        /// reached only through m_UnitsPrec, which stores references to these same instances, so
        /// one table can serve many display units at once.
        /// </summary>
        private static Dictionary<int, Unit.eUnitsPrecision> m_DecimalPrec = new Dictionary<int, Unit.eUnitsPrecision>();
        /// <summary>
        /// Linked in m_UnitsPrec to both DUT_DECIMAL_FEET and DUT_DECIMAL_INCHES; neither of them
        /// gets the times-12 adjustment that GetASUnit applies to the fractional-feet display.
        /// </summary>
        private static Dictionary<int, Unit.eUnitsPrecision> m_DecimalInchPrec = new Dictionary<int, Unit.eUnitsPrecision>();
        /// <summary>
        /// Keys are fraction denominators from 1 to 256 in powers of two: an accuracy of 1/16 gives
        /// 1/(1/16) = 16, which selects kInch0000. A denominator not in the list, such as 3,
        /// misses, and the row keeps its default precision.
        /// </summary>
        private static Dictionary<int, Unit.eUnitsPrecision> m_FractionalInchPrec = new Dictionary<int, Unit.eUnitsPrecision>();
        /// <summary>
        /// Linked only to DUT_FEET_FRACTIONAL_INCHES, so its key is always computed in GetASUnit as
        /// 1/(Accuracy*12) rather than 1/Accuracy.
        /// </summary>
        private static Dictionary<int, Unit.eUnitsPrecision> m_ArchitecturalPrec = new Dictionary<int, Unit.eUnitsPrecision>();
        /// <summary>
        /// Metric area display units (square meters, centimeters, millimeters and hectares) use
        /// this table, while square feet, square inches and acres use m_DecimalSquareInchPrec
        /// instead.
        /// </summary>
        private static Dictionary<int, Unit.eUnitsPrecision> m_DecimalSquarePrec = new Dictionary<int, Unit.eUnitsPrecision>();
        private static Dictionary<int, Unit.eUnitsPrecision> m_DecimalSquareInchPrec = new Dictionary<int, Unit.eUnitsPrecision>();
        /// <summary>
        /// Cubic meters, centimeters, millimeters and liters use this table, while cubic yards,
        /// feet, inches and US gallons use m_DecimalCubicInchPrec. Section modulus display units
        /// reach these tables too, because GetASUnit takes precision from m_UnitsPrec whichever
        /// unit map it was given.
        /// </summary>
        private static Dictionary<int, Unit.eUnitsPrecision> m_DecimalCubicPrec = new Dictionary<int, Unit.eUnitsPrecision>();
        private static Dictionary<int, Unit.eUnitsPrecision> m_DecimalCubicInchPrec = new Dictionary<int, Unit.eUnitsPrecision>();
        /// <summary>
        /// Used for the metric fourth-power display units of moment of inertia. The inch table
        /// below is offset by one step: its key 1 already maps to kSectionModulusMetricInch0, and
        /// key 1000000 maps to the seven-zero member.
        /// </summary>
        private static Dictionary<int, Unit.eUnitsPrecision> m_DecimalFourthPrec = new Dictionary<int, Unit.eUnitsPrecision>();
        private static Dictionary<int, Unit.eUnitsPrecision> m_DecimalFourthInchPrec = new Dictionary<int, Unit.eUnitsPrecision>();
        /// <summary>
        /// This table, m_RadianPrec and m_GradPrec have a largest key of 100000000, two powers of
        /// ten past the 1000000 limit of the distance, area, volume and fourth-power tables.
        /// </summary>
        private static Dictionary<int, Unit.eUnitsPrecision> m_DecimalDegreePrec = new Dictionary<int, Unit.eUnitsPrecision>();
        /// <summary>
        /// Keys go 1, 60, 3600 and then rise by factors of ten. An accuracy of 1/60 gives 60 and
        /// selects kAngleDMS0, and 1/3600 gives 3600 and selects kAngleDMS00.
        /// </summary>
        private static Dictionary<int, Unit.eUnitsPrecision> m_DegreeMinutePrec = new Dictionary<int, Unit.eUnitsPrecision>();
        /// <summary>
        /// Key 1 here maps to kRadian0, and in m_GradPrec to kGrade0, whereas in the decimal-degree
        /// table key 1 maps to the bare kAngle member.
        /// </summary>
        private static Dictionary<int, Unit.eUnitsPrecision> m_RadianPrec = new Dictionary<int, Unit.eUnitsPrecision>();
        private static Dictionary<int, Unit.eUnitsPrecision> m_GradPrec = new Dictionary<int, Unit.eUnitsPrecision>();

        //! Get substitute for AS units
        public static UnitsSet GetUnitsSet(Autodesk.Revit.DB.Document doc)
        {
            // A new set is built on every call, and the static tables are only read, so the result
            // follows the document's current unit settings. If FillUnits has not run, every lookup
            // misses and each row falls back to its defaults.
            UnitsSet unitsRet = new UnitsSet();

            // These are the project-wide units: each row below pulls from them the FormatOptions
            // for one Revit UnitType, and GetASUnit reads DisplayUnits and Accuracy from those
            // options.
            Units docUnits = doc.GetUnits();

            // Tuple list usage
            //Item1 = AS unit type to be set
            //Item2 = default AS unit to be set
            //Item3 = default AS representation to be set
            //Item4 = default AS precision (if not available in conversion)
            //Item5 = Revit format options from which unit, representation and precision are read
            var unitRows = new Groups<Unit.eUnitType, Unit.eSystemUnits, Unit.eSystemRepresentation, Unit.eUnitsPrecision, FormatOptions>();
            // The section modulus row must stay at index 0. The loop picks
            // m_SystemUnit_SectionModulus only when n == 0, so moving this row would resolve its
            // cubic display units through m_SystemUnit into volume units such as kVolumeCubicInch.
            // Whatever row took index 0 would then be looked up in the section modulus map.
            unitRows.AddItem(Unit.eUnitType.kSectionModulus,  Unit.eSystemUnits.kSectionModulusInch,    Unit.eSystemRepresentation.kVolumeImperial,          Unit.eUnitsPrecision.kDistanceMetric00,         docUnits.GetFormatOptions(UnitType.UT_Section_Modulus));
            unitRows.AddItem(Unit.eUnitType.kMomentOfInertia, Unit.eSystemUnits.kMomentOfInertiaInch,   Unit.eSystemRepresentation.kMomentOfInertiaImperial, Unit.eUnitsPrecision.kDistanceMetric00,         docUnits.GetFormatOptions(UnitType.UT_Moment_of_Inertia));
            // Two rows read UT_Length, one for kNull and one for kDistance, so both engine unit
            // types receive identical unit, representation and precision keys.
            unitRows.AddItem(Unit.eUnitType.kNull,            Unit.eSystemUnits.kDistanceFeet,          Unit.eSystemRepresentation.kDistanceArchitectural,   Unit.eUnitsPrecision.kDistanceArchitectural000, docUnits.GetFormatOptions(UnitType.UT_Length));
            // The architectural default precision here is kDistanceArchitectural000, which is also
            // what a fractional-feet accuracy of 1/96 resolves to in GetASUnit.
            unitRows.AddItem(Unit.eUnitType.kDistance,        Unit.eSystemUnits.kDistanceFeet,          Unit.eSystemRepresentation.kDistanceArchitectural,   Unit.eUnitsPrecision.kDistanceArchitectural000, docUnits.GetFormatOptions(UnitType.UT_Length));
            unitRows.AddItem(Unit.eUnitType.kArea,            Unit.eSystemUnits.kAreaSquareInch,        Unit.eSystemRepresentation.kAreaImperial,            Unit.eUnitsPrecision.kDistanceMetric00,         docUnits.GetFormatOptions(UnitType.UT_Area));
            unitRows.AddItem(Unit.eUnitType.kVolume,          Unit.eSystemUnits.kVolumeCubicInch,       Unit.eSystemRepresentation.kVolumeImperial,          Unit.eUnitsPrecision.kDistanceMetric00,         docUnits.GetFormatOptions(UnitType.UT_Volume));
            // Eight of the ten rows, this one included, default to kDistanceMetric00 for
            // precision. That default survives only when the precision lookup for the row's
            // display unit misses.
            unitRows.AddItem(Unit.eUnitType.kAngle,           Unit.eSystemUnits.kAngleDegree,           Unit.eSystemRepresentation.kAngleDecimal,            Unit.eUnitsPrecision.kDistanceMetric00,         docUnits.GetFormatOptions(UnitType.UT_Angle));
            // Every force and moment display unit in m_SystRepr maps to kReal, the same as this
            // default, so for these rows only the unit and precision can differ from the defaults.
            unitRows.AddItem(Unit.eUnitType.kForce,           Unit.eSystemUnits.kForceKip,              Unit.eSystemRepresentation.kReal,                    Unit.eUnitsPrecision.kDistanceMetric00,         docUnits.GetFormatOptions(UnitType.UT_Force));
            unitRows.AddItem(Unit.eUnitType.kMoment,          Unit.eSystemUnits.kMomentKipFoot,         Unit.eSystemRepresentation.kReal,                    Unit.eUnitsPrecision.kDistanceMetric00,         docUnits.GetFormatOptions(UnitType.UT_Moment));
            // Every stress display unit in m_SystRepr maps to kReal, and each of those thirteen
            // units is linked to m_DecimalPrec in m_UnitsPrec, so a listed stress unit resolves
            // all three parts.
            unitRows.AddItem(Unit.eUnitType.kStress,          Unit.eSystemUnits.kStressKiloNewtonPerSquareCentimeter, Unit.eSystemRepresentation.kReal,      Unit.eUnitsPrecision.kDistanceMetric00,         docUnits.GetFormatOptions(UnitType.UT_Stress));
            // Each row is converted on its own and written into unitsRet under its Item1 type;
            // order matters only for which row sits at index 0.
            for (int n = 0; n < unitRows.Count; n++)
            {
                // The row's Item1 is the engine unit type, Item2 to Item4 are the defaults, and
                // Item5 is the Revit FormatOptions read from docUnits above.
                var key = unitRows[n];
                Unit unit = new Unit();
                // Seeding the Unit with the row defaults is what makes them act as fallbacks:
                // GetASUnit reads these keys back and overwrites only the parts it can resolve.
                unit.setKeys((int)key.Item2, (int)key.Item3, (int)key.Item4);
                // The bool that GetASUnit returns is discarded, so a row whose display unit is
                // unknown is stored with its defaults and nothing reports it.
                GetASUnit(key.Item5, n == 0 ? m_SystemUnit_SectionModulus : m_SystemUnit, ref unit);
                // Writes the resolved keys under the row's engine unit type. For the two UT_Length
                // rows, the same keys are written twice, under kNull and kDistance.
                unitsRet.SetUnit(key.Item1, (int)unit.UnitKey, (int)unit.ReprKey, (int)unit.PrecisionKey);
            }
            return unitsRet;
        }

        //! Get AS unit by Revit unit
        private static bool GetASUnit(FormatOptions unitRevit, Dictionary<DisplayUnitType, Unit.eSystemUnits> unitsMap, ref Unit unitAS)
        {
            // Resolves unit, representation and precision independently from the same
            // DisplayUnits, so one part can be found while another keeps its default. The flag
            // ends up holding the result of the representation lookup alone, because the precision
            // step never assigns it.
            bool found = false;

            int intUnit, intRepr, intPrec;
            // Unpacking the seeded keys into the three enums gives the starting values that
            // survive any lookup that misses.
            unitAS.getKeys(out intUnit, out intRepr, out intPrec);
            Unit.eSystemUnits unit = (Unit.eSystemUnits)intUnit;
            Unit.eSystemRepresentation repr = (Unit.eSystemRepresentation)intRepr;
            Unit.eUnitsPrecision prec = (Unit.eUnitsPrecision)intPrec;

            // The display unit selects the engine unit through the map the caller passed in, so
            // section modulus and volume can resolve the same cubic unit differently. A lookup that
            // misses keeps the row's default unit, and likewise below for representation and precision.
            Unit.eSystemUnits foundUnit;
            Unit.eSystemRepresentation foundRepr;
            Unit.eUnitsPrecision foundPrec;
            found = unitsMap.TryGetValue(unitRevit.DisplayUnits, out foundUnit);
            if (found)
                unit = foundUnit;

            // Representation always comes from the shared m_SystRepr, even for section modulus. A
            // section modulus shown in cubic meters therefore gets kVolumeMetric, and one shown in
            // cubic inches gets kVolumeImperial.
            found = m_SystRepr.TryGetValue(unitRevit.DisplayUnits, out foundRepr);
            if (found)
                repr = foundRepr;

            Dictionary<int, Unit.eUnitsPrecision> precMap;
            // Precision needs two lookups: the display unit picks a table, and the integer part of
            // 1/Accuracy picks the entry. For example, millimeters with an accuracy of 0.001 give
            // key 1000 and kDistanceMetric000. The (int) cast truncates rather than rounds, so
            // only a quotient at or just above a key matches it. Display units with no table, such
            // as newton meters, keep the default precision.
            if (m_UnitsPrec.TryGetValue(unitRevit.DisplayUnits, out precMap))
            {
                // Fractional-feet display multiplies Accuracy by 12 before inverting. An accuracy
                // of 1/96 becomes 1/96 × 12 = 1/8, giving key 8, which m_ArchitecturalPrec maps to
                // kDistanceArchitectural000. Without the factor, the same accuracy would give 96,
                // which is not a key in that table.
                if (unitRevit.DisplayUnits == DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES)
                {
                    // A miss here keeps the default precision, while a unit or representation
                    // found above still applies.
                    if (precMap.TryGetValue((int)((1 / (unitRevit.Accuracy * 12))), out foundPrec))
                        prec = foundPrec;
                }
                else if (precMap.TryGetValue((int)((1 / unitRevit.Accuracy)), out foundPrec))
                    prec = foundPrec;
            }
            // All three parts are written back together, so unitAS always leaves with a complete
            // triple, each part either resolved or defaulted.
            unitAS.setKeys((int)unit, (int)repr, (int)prec);
            // This is true only when the representation lookup succeeded; whether the unit or
            // precision was found does not affect it.
            return found;
        }

        //! Fill primary maps
        public static void FillUnits()
        {
            //Length
            m_SystemUnit.Add(DisplayUnitType.DUT_DECIMAL_FEET, Unit.eSystemUnits.kDistanceFeet);
            // Each Add throws if its key is already present, which is why a second FillUnits must
            // be preceded by Clear. Feet with fractional inches shares the feet unit with decimal
            // feet; what separates them is the representation and the precision table.
            m_SystemUnit.Add(DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES, Unit.eSystemUnits.kDistanceFeet);
            m_SystemUnit.Add(DisplayUnitType.DUT_DECIMAL_INCHES, Unit.eSystemUnits.kDistanceInch);
            m_SystemUnit.Add(DisplayUnitType.DUT_FRACTIONAL_INCHES, Unit.eSystemUnits.kDistanceInch);
            m_SystemUnit.Add(DisplayUnitType.DUT_METERS, Unit.eSystemUnits.kDistanceMeter);
            m_SystemUnit.Add(DisplayUnitType.DUT_DECIMETERS, Unit.eSystemUnits.kDistanceDecimeter);
            m_SystemUnit.Add(DisplayUnitType.DUT_CENTIMETERS, Unit.eSystemUnits.kDistanceCentimeter);
            m_SystemUnit.Add(DisplayUnitType.DUT_MILLIMETERS, Unit.eSystemUnits.kDistanceMillimeter);
            // Meters-and-centimeters display collapses to plain meters, with kReal representation
            // and m_DecimalPrec for precision.
            m_SystemUnit.Add(DisplayUnitType.DUT_METERS_CENTIMETERS, Unit.eSystemUnits.kDistanceMeter);

            // Decimal feet and decimal inches use kDistanceUniversal, the two fractional forms use
            // the architectural and fractional styles, and every metric length uses kReal.
            m_SystRepr.Add(DisplayUnitType.DUT_DECIMAL_FEET, Unit.eSystemRepresentation.kDistanceUniversal);
            m_SystRepr.Add(DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES, Unit.eSystemRepresentation.kDistanceArchitectural);
            m_SystRepr.Add(DisplayUnitType.DUT_DECIMAL_INCHES, Unit.eSystemRepresentation.kDistanceUniversal);
            m_SystRepr.Add(DisplayUnitType.DUT_FRACTIONAL_INCHES, Unit.eSystemRepresentation.kDistanceFractional);
            m_SystRepr.Add(DisplayUnitType.DUT_METERS, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_DECIMETERS, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_CENTIMETERS, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_MILLIMETERS, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_METERS_CENTIMETERS, Unit.eSystemRepresentation.kReal);

            //Angles
            m_SystemUnit.Add(DisplayUnitType.DUT_DECIMAL_DEGREES, Unit.eSystemUnits.kAngleDegree);
            // Degrees-and-minutes display maps to the degree-minute-second engine unit and to
            // kAngleDMS, with precision taken from m_DegreeMinutePrec.
            m_SystemUnit.Add(DisplayUnitType.DUT_DEGREES_AND_MINUTES, Unit.eSystemUnits.kAngleDegreeMinuteSecond);
            m_SystemUnit.Add(DisplayUnitType.DUT_RADIANS, Unit.eSystemUnits.kAngleRadian);
            m_SystemUnit.Add(DisplayUnitType.DUT_GRADS, Unit.eSystemUnits.kAngleGrad);

            m_SystRepr.Add(DisplayUnitType.DUT_DECIMAL_DEGREES, Unit.eSystemRepresentation.kAngleDecimal);
            m_SystRepr.Add(DisplayUnitType.DUT_DEGREES_AND_MINUTES, Unit.eSystemRepresentation.kAngleDMS);
            m_SystRepr.Add(DisplayUnitType.DUT_RADIANS, Unit.eSystemRepresentation.kAngleRadian);
            m_SystRepr.Add(DisplayUnitType.DUT_GRADS, Unit.eSystemRepresentation.kAngleGrad);

            //Area
            m_SystemUnit.Add(DisplayUnitType.DUT_SQUARE_FEET, Unit.eSystemUnits.kAreaSquareFeet);
            m_SystemUnit.Add(DisplayUnitType.DUT_SQUARE_INCHES, Unit.eSystemUnits.kAreaSquareInch);
            m_SystemUnit.Add(DisplayUnitType.DUT_SQUARE_METERS, Unit.eSystemUnits.kAreaSquareMeter);
            m_SystemUnit.Add(DisplayUnitType.DUT_SQUARE_CENTIMETERS, Unit.eSystemUnits.kAreaSquareCentimeter);
            m_SystemUnit.Add(DisplayUnitType.DUT_SQUARE_MILLIMETERS, Unit.eSystemUnits.kAreaSquareMillimeter);
            // Acres share kAreaSquareFeet with square feet, so the engine receives square feet for
            // both, while hectares get their own kHectare unit.
            m_SystemUnit.Add(DisplayUnitType.DUT_ACRES, Unit.eSystemUnits.kAreaSquareFeet);
            m_SystemUnit.Add(DisplayUnitType.DUT_HECTARES, Unit.eSystemUnits.kHectare);

            // Every area display unit, imperial or metric, gets kAreaMetric, so area rows differ
            // only by unit and precision; kAreaImperial appears only as the area row default in
            // GetUnitsSet.
            m_SystRepr.Add(DisplayUnitType.DUT_SQUARE_FEET, Unit.eSystemRepresentation.kAreaMetric);
            m_SystRepr.Add(DisplayUnitType.DUT_SQUARE_INCHES, Unit.eSystemRepresentation.kAreaMetric);
            m_SystRepr.Add(DisplayUnitType.DUT_SQUARE_METERS, Unit.eSystemRepresentation.kAreaMetric);
            m_SystRepr.Add(DisplayUnitType.DUT_SQUARE_CENTIMETERS, Unit.eSystemRepresentation.kAreaMetric);
            m_SystRepr.Add(DisplayUnitType.DUT_SQUARE_MILLIMETERS, Unit.eSystemRepresentation.kAreaMetric);
            m_SystRepr.Add(DisplayUnitType.DUT_ACRES, Unit.eSystemRepresentation.kAreaMetric);
            m_SystRepr.Add(DisplayUnitType.DUT_HECTARES, Unit.eSystemRepresentation.kAreaMetric);

            //Volume
            m_SystemUnit.Add(DisplayUnitType.DUT_CUBIC_YARDS, Unit.eSystemUnits.kVolumeCubicYard);
            // The volume row reads these entries. Cubic feet, inches, meters, centimeters and
            // millimeters also appear in the section modulus map below, with different engine
            // units.
            m_SystemUnit.Add(DisplayUnitType.DUT_CUBIC_FEET, Unit.eSystemUnits.kVolumeCubicFeet);
            m_SystemUnit.Add(DisplayUnitType.DUT_CUBIC_INCHES, Unit.eSystemUnits.kVolumeCubicInch);
            m_SystemUnit.Add(DisplayUnitType.DUT_CUBIC_METERS, Unit.eSystemUnits.kVolumeCubicMeter);
            m_SystemUnit.Add(DisplayUnitType.DUT_CUBIC_CENTIMETERS, Unit.eSystemUnits.kVolumeCubicCentimeter);
            m_SystemUnit.Add(DisplayUnitType.DUT_CUBIC_MILLIMETERS, Unit.eSystemUnits.kVolumeCubicMillimeter);
            m_SystemUnit.Add(DisplayUnitType.DUT_LITERS, Unit.eSystemUnits.kVolumeLiter);
            // US gallons map to cubic feet, and further down, pounds-force and pound-force feet
            // map to kip-based units in the same way, so the engine unit does not always match the
            // display unit.
            m_SystemUnit.Add(DisplayUnitType.DUT_GALLONS_US, Unit.eSystemUnits.kVolumeCubicFeet);

            //Section modulus
            m_SystemUnit_SectionModulus.Add(DisplayUnitType.DUT_CUBIC_FEET, Unit.eSystemUnits.kSectionModulusInch);
            // Only these five cubic units exist in the section modulus map. Cubic yards, liters
            // and US gallons miss here and keep the row default kSectionModulusInch, which cubic
            // feet and cubic inches also resolve to.
            m_SystemUnit_SectionModulus.Add(DisplayUnitType.DUT_CUBIC_INCHES, Unit.eSystemUnits.kSectionModulusInch);
            m_SystemUnit_SectionModulus.Add(DisplayUnitType.DUT_CUBIC_METERS, Unit.eSystemUnits.kSectionModulusMeter);
            m_SystemUnit_SectionModulus.Add(DisplayUnitType.DUT_CUBIC_CENTIMETERS, Unit.eSystemUnits.kSectionModulusCentimeter);
            m_SystemUnit_SectionModulus.Add(DisplayUnitType.DUT_CUBIC_MILLIMETERS, Unit.eSystemUnits.kSectionModulusMillimeter);

            // Section modulus shares these volume representations through m_SystRepr: imperial
            // cubic units and gallons give kVolumeImperial, and metric cubic units and liters give
            // kVolumeMetric.
            m_SystRepr.Add(DisplayUnitType.DUT_CUBIC_YARDS, Unit.eSystemRepresentation.kVolumeImperial);
            m_SystRepr.Add(DisplayUnitType.DUT_CUBIC_FEET, Unit.eSystemRepresentation.kVolumeImperial);
            m_SystRepr.Add(DisplayUnitType.DUT_CUBIC_INCHES, Unit.eSystemRepresentation.kVolumeImperial);
            m_SystRepr.Add(DisplayUnitType.DUT_CUBIC_METERS, Unit.eSystemRepresentation.kVolumeMetric);
            m_SystRepr.Add(DisplayUnitType.DUT_CUBIC_CENTIMETERS, Unit.eSystemRepresentation.kVolumeMetric);
            m_SystRepr.Add(DisplayUnitType.DUT_CUBIC_MILLIMETERS, Unit.eSystemRepresentation.kVolumeMetric);
            m_SystRepr.Add(DisplayUnitType.DUT_LITERS, Unit.eSystemRepresentation.kVolumeMetric);
            m_SystRepr.Add(DisplayUnitType.DUT_GALLONS_US, Unit.eSystemRepresentation.kVolumeImperial);

            //Force
            m_SystemUnit.Add(DisplayUnitType.DUT_NEWTONS, Unit.eSystemUnits.kForceNewton);
            // Every force unit except meganewtons also has m_DecimalPrec in m_UnitsPrec, so
            // meganewtons resolve unit and representation but keep the row's default precision.
            m_SystemUnit.Add(DisplayUnitType.DUT_DECANEWTONS, Unit.eSystemUnits.kForceDecaNewton);
            m_SystemUnit.Add(DisplayUnitType.DUT_KILONEWTONS, Unit.eSystemUnits.kForceKiloNewton);
            m_SystemUnit.Add(DisplayUnitType.DUT_KIPS, Unit.eSystemUnits.kForceKip);
            m_SystemUnit.Add(DisplayUnitType.DUT_KILOGRAMS_FORCE, Unit.eSystemUnits.kForceKilogramForce);
            m_SystemUnit.Add(DisplayUnitType.DUT_TONNES_FORCE, Unit.eSystemUnits.kForceTonneForce);
            // Pounds-force maps to the kip unit, so a project displayed in pounds-force is set up
            // in kips.
            m_SystemUnit.Add(DisplayUnitType.DUT_POUNDS_FORCE, Unit.eSystemUnits.kForceKip);
            m_SystemUnit.Add(DisplayUnitType.DUT_MEGANEWTONS, Unit.eSystemUnits.kForceMegaNewton);

            m_SystRepr.Add(DisplayUnitType.DUT_NEWTONS, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_DECANEWTONS, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_KILONEWTONS, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_KIPS, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_KILOGRAMS_FORCE, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_TONNES_FORCE, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_POUNDS_FORCE, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_MEGANEWTONS, Unit.eSystemRepresentation.kReal);

            //Moment
            m_SystemUnit.Add(DisplayUnitType.DUT_DECANEWTON_METERS, Unit.eSystemUnits.kMomentDecaNewtonMeter);
            // Of these moment units, only kilonewton meters, kip feet and pound-force feet have a
            // precision table in m_UnitsPrec. The others resolve unit and representation but keep
            // the default precision.
            m_SystemUnit.Add(DisplayUnitType.DUT_KILONEWTON_METERS, Unit.eSystemUnits.kMomentKiloNewtonMeter);
            m_SystemUnit.Add(DisplayUnitType.DUT_KIP_FEET, Unit.eSystemUnits.kMomentKipFoot);
            m_SystemUnit.Add(DisplayUnitType.DUT_KILOGRAM_FORCE_METERS, Unit.eSystemUnits.kMomentKilogramForceMeter);
            m_SystemUnit.Add(DisplayUnitType.DUT_TONNE_FORCE_METERS, Unit.eSystemUnits.kMomentTonneForceMeter);
            // Pound-force feet shares kMomentKipFoot with kip feet.
            m_SystemUnit.Add(DisplayUnitType.DUT_POUND_FORCE_FEET, Unit.eSystemUnits.kMomentKipFoot);
            m_SystemUnit.Add(DisplayUnitType.DUT_NEWTON_METERS, Unit.eSystemUnits.kMomentNewtonMeter);
            m_SystemUnit.Add(DisplayUnitType.DUT_MEGANEWTON_METERS, Unit.eSystemUnits.kMomentMegaNewtonMeter);

            m_SystRepr.Add(DisplayUnitType.DUT_DECANEWTON_METERS, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_KILONEWTON_METERS, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_KIP_FEET, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_KILOGRAM_FORCE_METERS, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_TONNE_FORCE_METERS, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_POUND_FORCE_FEET, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_NEWTON_METERS, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_MEGANEWTON_METERS, Unit.eSystemRepresentation.kReal);

            //Moment of inertia
            m_SystemUnit.Add(DisplayUnitType.DUT_INCHES_TO_THE_FOURTH_POWER, Unit.eSystemUnits.kMomentOfInertiaInch);
            // Feet to the fourth power uses the inch-based moment of inertia unit, like inches to
            // the fourth power. Both also share the imperial representation and
            // m_DecimalFourthInchPrec.
            m_SystemUnit.Add(DisplayUnitType.DUT_FEET_TO_THE_FOURTH_POWER, Unit.eSystemUnits.kMomentOfInertiaInch);
            m_SystemUnit.Add(DisplayUnitType.DUT_METERS_TO_THE_FOURTH_POWER, Unit.eSystemUnits.kMomentOfInertiaMeter);
            m_SystemUnit.Add(DisplayUnitType.DUT_CENTIMETERS_TO_THE_FOURTH_POWER, Unit.eSystemUnits.kMomentOfInertiaCentimeter);
            m_SystemUnit.Add(DisplayUnitType.DUT_MILLIMETERS_TO_THE_FOURTH_POWER, Unit.eSystemUnits.kMomentOfInertiaMillimeter);

            m_SystRepr.Add(DisplayUnitType.DUT_INCHES_TO_THE_FOURTH_POWER, Unit.eSystemRepresentation.kMomentOfInertiaImperial);
            m_SystRepr.Add(DisplayUnitType.DUT_FEET_TO_THE_FOURTH_POWER, Unit.eSystemRepresentation.kMomentOfInertiaImperial);
            m_SystRepr.Add(DisplayUnitType.DUT_METERS_TO_THE_FOURTH_POWER, Unit.eSystemRepresentation.kMomentOfInertiaMetric);
            m_SystRepr.Add(DisplayUnitType.DUT_CENTIMETERS_TO_THE_FOURTH_POWER, Unit.eSystemRepresentation.kMomentOfInertiaMetric);
            m_SystRepr.Add(DisplayUnitType.DUT_MILLIMETERS_TO_THE_FOURTH_POWER, Unit.eSystemRepresentation.kMomentOfInertiaMetric);

            //Stress
            m_SystemUnit.Add(DisplayUnitType.DUT_DECANEWTONS_PER_SQUARE_METER, Unit.eSystemUnits.kStressKiloNewtonPerSquareMeter);
            // Several stress units collapse onto one engine unit. Decanewtons and newtons per
            // square meter join kilonewtons per square meter, kips per square inch joins kips per
            // square foot, and kilonewtons per square millimeter joins kilonewtons per square
            // centimeter.
            m_SystemUnit.Add(DisplayUnitType.DUT_NEWTONS_PER_SQUARE_MILLIMETER, Unit.eSystemUnits.kStressNewtonPerSquareMillimeter);
            m_SystemUnit.Add(DisplayUnitType.DUT_KILONEWTONS_PER_SQUARE_METER, Unit.eSystemUnits.kStressKiloNewtonPerSquareMeter);
            m_SystemUnit.Add(DisplayUnitType.DUT_KIPS_PER_SQUARE_INCH, Unit.eSystemUnits.kStressKipPerSquareFoot);
            m_SystemUnit.Add(DisplayUnitType.DUT_KIPS_PER_SQUARE_FOOT, Unit.eSystemUnits.kStressKipPerSquareFoot);
            m_SystemUnit.Add(DisplayUnitType.DUT_KILOGRAMS_FORCE_PER_SQUARE_METER, Unit.eSystemUnits.kStressKilogramForcePerSquareMeter);
            m_SystemUnit.Add(DisplayUnitType.DUT_TONNES_FORCE_PER_SQUARE_METER, Unit.eSystemUnits.kStressTonneForcePerSquareMeter);
            m_SystemUnit.Add(DisplayUnitType.DUT_NEWTONS_PER_SQUARE_METER, Unit.eSystemUnits.kStressKiloNewtonPerSquareMeter);
            m_SystemUnit.Add(DisplayUnitType.DUT_KILONEWTONS_PER_SQUARE_MILLIMETER, Unit.eSystemUnits.kStressKiloNewtonPerSquareCentimeter);
            m_SystemUnit.Add(DisplayUnitType.DUT_KILONEWTONS_PER_SQUARE_CENTIMETER, Unit.eSystemUnits.kStressKiloNewtonPerSquareCentimeter);
            m_SystemUnit.Add(DisplayUnitType.DUT_PASCALS, Unit.eSystemUnits.kStressPascal);
            m_SystemUnit.Add(DisplayUnitType.DUT_MEGAPASCALS, Unit.eSystemUnits.kStressMegaPascal);
            m_SystemUnit.Add(DisplayUnitType.DUT_BARS, Unit.eSystemUnits.kStressBar);

            m_SystRepr.Add(DisplayUnitType.DUT_DECANEWTONS_PER_SQUARE_METER, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_NEWTONS_PER_SQUARE_MILLIMETER, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_KILONEWTONS_PER_SQUARE_METER, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_KIPS_PER_SQUARE_INCH, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_KIPS_PER_SQUARE_FOOT, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_KILOGRAMS_FORCE_PER_SQUARE_METER, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_TONNES_FORCE_PER_SQUARE_METER, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_NEWTONS_PER_SQUARE_METER, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_KILONEWTONS_PER_SQUARE_MILLIMETER, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_KILONEWTONS_PER_SQUARE_CENTIMETER, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_PASCALS, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_MEGAPASCALS, Unit.eSystemRepresentation.kReal);
            m_SystRepr.Add(DisplayUnitType.DUT_BARS, Unit.eSystemRepresentation.kReal);

            //Precisions
            m_FractionalInchPrec.Add(1, Unit.eUnitsPrecision.kInch);
            // The precision tables are filled before m_UnitsPrec links them. Because m_UnitsPrec
            // stores references, order only needs all filling to finish before GetUnitsSet runs.
            m_FractionalInchPrec.Add(2, Unit.eUnitsPrecision.kInch0);
            m_FractionalInchPrec.Add(4, Unit.eUnitsPrecision.kInch00);
            m_FractionalInchPrec.Add(8, Unit.eUnitsPrecision.kInch000);
            m_FractionalInchPrec.Add(16, Unit.eUnitsPrecision.kInch0000);
            m_FractionalInchPrec.Add(32, Unit.eUnitsPrecision.kInch00000);
            m_FractionalInchPrec.Add(64, Unit.eUnitsPrecision.kInch000000);
            m_FractionalInchPrec.Add(128, Unit.eUnitsPrecision.kInch0000000);
            m_FractionalInchPrec.Add(256, Unit.eUnitsPrecision.kInch00000000);

            m_ArchitecturalPrec.Add(1, Unit.eUnitsPrecision.kDistanceArchitectural);
            m_ArchitecturalPrec.Add(2, Unit.eUnitsPrecision.kDistanceArchitectural0);
            m_ArchitecturalPrec.Add(4, Unit.eUnitsPrecision.kDistanceArchitectural00);
            m_ArchitecturalPrec.Add(8, Unit.eUnitsPrecision.kDistanceArchitectural000);
            m_ArchitecturalPrec.Add(16, Unit.eUnitsPrecision.kDistanceArchitectural0000);
            m_ArchitecturalPrec.Add(32, Unit.eUnitsPrecision.kDistanceArchitectural00000);
            m_ArchitecturalPrec.Add(64, Unit.eUnitsPrecision.kDistanceArchitectural000000);
            m_ArchitecturalPrec.Add(128, Unit.eUnitsPrecision.kDistanceArchitectural0000000);
            m_ArchitecturalPrec.Add(256, Unit.eUnitsPrecision.kDistanceArchitectural00000000);

            m_DecimalPrec.Add(1, Unit.eUnitsPrecision.kDistanceMetric);
            // Decimal keys are powers of ten from 1 to 1000000, and each step adds one zero to the
            // member name.
            m_DecimalPrec.Add(10, Unit.eUnitsPrecision.kDistanceMetric0);
            m_DecimalPrec.Add(100, Unit.eUnitsPrecision.kDistanceMetric00);
            m_DecimalPrec.Add(1000, Unit.eUnitsPrecision.kDistanceMetric000);
            m_DecimalPrec.Add(10000, Unit.eUnitsPrecision.kDistanceMetric0000);
            m_DecimalPrec.Add(100000, Unit.eUnitsPrecision.kDistanceMetric00000);
            m_DecimalPrec.Add(1000000, Unit.eUnitsPrecision.kDistanceMetric000000);

            m_DecimalSquarePrec.Add(1, Unit.eUnitsPrecision.kCrossSectionMetric);
            m_DecimalSquarePrec.Add(10, Unit.eUnitsPrecision.kCrossSectionMetric0);
            m_DecimalSquarePrec.Add(100, Unit.eUnitsPrecision.kCrossSectionMetric00);
            m_DecimalSquarePrec.Add(1000, Unit.eUnitsPrecision.kCrossSectionMetric000);
            m_DecimalSquarePrec.Add(10000, Unit.eUnitsPrecision.kCrossSectionMetric0000);
            m_DecimalSquarePrec.Add(100000, Unit.eUnitsPrecision.kCrossSectionMetric00000);
            m_DecimalSquarePrec.Add(1000000, Unit.eUnitsPrecision.kCrossSectionMetric000000);

            m_DecimalSquareInchPrec.Add(1, Unit.eUnitsPrecision.kSqInch);
            m_DecimalSquareInchPrec.Add(10, Unit.eUnitsPrecision.kSqInch0);
            m_DecimalSquareInchPrec.Add(100, Unit.eUnitsPrecision.kSqInch00);
            m_DecimalSquareInchPrec.Add(1000, Unit.eUnitsPrecision.kSqInch000);
            m_DecimalSquareInchPrec.Add(10000, Unit.eUnitsPrecision.kSqInch0000);
            m_DecimalSquareInchPrec.Add(100000, Unit.eUnitsPrecision.kSqInch00000);
            m_DecimalSquareInchPrec.Add(1000000, Unit.eUnitsPrecision.kSqInch000000);

            m_DecimalCubicPrec.Add(1, Unit.eUnitsPrecision.kVolumetric);
            m_DecimalCubicPrec.Add(10, Unit.eUnitsPrecision.kVolumetric0);
            m_DecimalCubicPrec.Add(100, Unit.eUnitsPrecision.kVolumetric00);
            m_DecimalCubicPrec.Add(1000, Unit.eUnitsPrecision.kVolumetric000);
            m_DecimalCubicPrec.Add(10000, Unit.eUnitsPrecision.kVolumetric0000);
            m_DecimalCubicPrec.Add(100000, Unit.eUnitsPrecision.kVolumetric00000);
            m_DecimalCubicPrec.Add(1000000, Unit.eUnitsPrecision.kVolumetric000000);

            m_DecimalCubicInchPrec.Add(1, Unit.eUnitsPrecision.kCuInch);
            m_DecimalCubicInchPrec.Add(10, Unit.eUnitsPrecision.kCuInch0);
            m_DecimalCubicInchPrec.Add(100, Unit.eUnitsPrecision.kCuInch00);
            m_DecimalCubicInchPrec.Add(1000, Unit.eUnitsPrecision.kCuInch000);
            m_DecimalCubicInchPrec.Add(10000, Unit.eUnitsPrecision.kCuInch0000);
            m_DecimalCubicInchPrec.Add(100000, Unit.eUnitsPrecision.kCuInch00000);
            m_DecimalCubicInchPrec.Add(1000000, Unit.eUnitsPrecision.kCuInch000000);

            m_DecimalFourthPrec.Add(1, Unit.eUnitsPrecision.kSectionModulusMetric);
            m_DecimalFourthPrec.Add(10, Unit.eUnitsPrecision.kSectionModulusMetric0);
            m_DecimalFourthPrec.Add(100, Unit.eUnitsPrecision.kSectionModulusMetric00);
            m_DecimalFourthPrec.Add(1000, Unit.eUnitsPrecision.kSectionModulusMetric000);
            m_DecimalFourthPrec.Add(10000, Unit.eUnitsPrecision.kSectionModulusMetric0000);
            m_DecimalFourthPrec.Add(100000, Unit.eUnitsPrecision.kSectionModulusMetric00000);
            m_DecimalFourthPrec.Add(1000000, Unit.eUnitsPrecision.kSectionModulusMetric000000);

            m_DecimalFourthInchPrec.Add(1, Unit.eUnitsPrecision.kSectionModulusMetricInch0);
            m_DecimalFourthInchPrec.Add(10, Unit.eUnitsPrecision.kSectionModulusMetricInch00);
            m_DecimalFourthInchPrec.Add(100, Unit.eUnitsPrecision.kSectionModulusMetricInch000);
            m_DecimalFourthInchPrec.Add(1000, Unit.eUnitsPrecision.kSectionModulusMetricInch0000);
            m_DecimalFourthInchPrec.Add(10000, Unit.eUnitsPrecision.kSectionModulusMetricInch00000);
            m_DecimalFourthInchPrec.Add(100000, Unit.eUnitsPrecision.kSectionModulusMetricInch000000);
            m_DecimalFourthInchPrec.Add(1000000, Unit.eUnitsPrecision.kSectionModulusMetricInch0000000);

            m_DecimalInchPrec.Add(1, Unit.eUnitsPrecision.kDistanceInch);
            m_DecimalInchPrec.Add(10, Unit.eUnitsPrecision.kDistanceInch0);
            m_DecimalInchPrec.Add(100, Unit.eUnitsPrecision.kDistanceInch00);
            m_DecimalInchPrec.Add(1000, Unit.eUnitsPrecision.kDistanceInch000);
            m_DecimalInchPrec.Add(10000, Unit.eUnitsPrecision.kDistanceInch0000);
            m_DecimalInchPrec.Add(100000, Unit.eUnitsPrecision.kDistanceInch00000);
            m_DecimalInchPrec.Add(1000000, Unit.eUnitsPrecision.kDistanceInch000000);

            m_DecimalDegreePrec.Add(1, Unit.eUnitsPrecision.kAngle);
            m_DecimalDegreePrec.Add(10, Unit.eUnitsPrecision.kAngle0);
            m_DecimalDegreePrec.Add(100, Unit.eUnitsPrecision.kAngle00);
            m_DecimalDegreePrec.Add(1000, Unit.eUnitsPrecision.kAngle000);
            m_DecimalDegreePrec.Add(10000, Unit.eUnitsPrecision.kAngle0000);
            m_DecimalDegreePrec.Add(100000, Unit.eUnitsPrecision.kAngle00000);
            m_DecimalDegreePrec.Add(1000000, Unit.eUnitsPrecision.kAngle000000);
            m_DecimalDegreePrec.Add(10000000, Unit.eUnitsPrecision.kAngle0000000);
            m_DecimalDegreePrec.Add(100000000, Unit.eUnitsPrecision.kAngle00000000);

            m_DegreeMinutePrec.Add(1, Unit.eUnitsPrecision.kAngleDMS);
            m_DegreeMinutePrec.Add(60, Unit.eUnitsPrecision.kAngleDMS0);
            m_DegreeMinutePrec.Add(3600, Unit.eUnitsPrecision.kAngleDMS00);
            m_DegreeMinutePrec.Add(36000, Unit.eUnitsPrecision.kAngleDMS000);
            m_DegreeMinutePrec.Add(360000, Unit.eUnitsPrecision.kAngleDMS0000);
            m_DegreeMinutePrec.Add(3600000, Unit.eUnitsPrecision.kAngleDMS00000);
            m_DegreeMinutePrec.Add(36000000, Unit.eUnitsPrecision.kAngleDMS000000);

            m_RadianPrec.Add(1, Unit.eUnitsPrecision.kRadian0);
            m_RadianPrec.Add(10, Unit.eUnitsPrecision.kRadian00);
            m_RadianPrec.Add(100, Unit.eUnitsPrecision.kRadian000);
            m_RadianPrec.Add(1000, Unit.eUnitsPrecision.kRadian0000);
            m_RadianPrec.Add(10000, Unit.eUnitsPrecision.kRadian00000);
            m_RadianPrec.Add(100000, Unit.eUnitsPrecision.kRadian000000);
            m_RadianPrec.Add(1000000, Unit.eUnitsPrecision.kRadian0000000);
            m_RadianPrec.Add(10000000, Unit.eUnitsPrecision.kRadian00000000);
            m_RadianPrec.Add(100000000, Unit.eUnitsPrecision.kRadian000000000);

            m_GradPrec.Add(1, Unit.eUnitsPrecision.kGrade0);
            m_GradPrec.Add(10, Unit.eUnitsPrecision.kGrade00);
            m_GradPrec.Add(100, Unit.eUnitsPrecision.kGrade000);
            m_GradPrec.Add(1000, Unit.eUnitsPrecision.kGrade0000);
            m_GradPrec.Add(10000, Unit.eUnitsPrecision.kGrade00000);
            m_GradPrec.Add(100000, Unit.eUnitsPrecision.kGrade000000);
            m_GradPrec.Add(1000000, Unit.eUnitsPrecision.kGrade0000000);
            m_GradPrec.Add(10000000, Unit.eUnitsPrecision.kGrade00000000);
            m_GradPrec.Add(100000000, Unit.eUnitsPrecision.kGrade000000000);

            //Length
            m_UnitsPrec.Add(DisplayUnitType.DUT_DECIMAL_FEET, m_DecimalInchPrec);
            // Decimal feet is linked to the inch table m_DecimalInchPrec, not m_DecimalPrec, so
            // its precision member comes from the kDistanceInch family.
            m_UnitsPrec.Add(DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES, m_ArchitecturalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_DECIMAL_INCHES, m_DecimalInchPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_FRACTIONAL_INCHES, m_FractionalInchPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_METERS, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_DECIMETERS, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_CENTIMETERS, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_MILLIMETERS, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_METERS_CENTIMETERS, m_DecimalPrec);

            //Angles
            m_UnitsPrec.Add(DisplayUnitType.DUT_DECIMAL_DEGREES, m_DecimalDegreePrec);
            // Each angle display unit has its own table, so the same 1/Accuracy key gives a
            // different member for each angle style.
            m_UnitsPrec.Add(DisplayUnitType.DUT_DEGREES_AND_MINUTES, m_DegreeMinutePrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_RADIANS, m_RadianPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_GRADS, m_GradPrec);

            //Force, linear force & moment
            m_UnitsPrec.Add(DisplayUnitType.DUT_NEWTONS, m_DecimalPrec);
            // These entries all point to the one m_DecimalPrec instance, so a change to that table
            // affects force, moment, stress and metric length together.
            m_UnitsPrec.Add(DisplayUnitType.DUT_DECANEWTONS, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_KILONEWTONS, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_KIPS, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_KILOGRAMS_FORCE, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_TONNES_FORCE, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_POUNDS_FORCE, m_DecimalPrec);
            // The three per-meter entries in this group have no counterpart in m_SystemUnit or
            // m_SystRepr. If a row's display unit were one of them, only its precision could
            // resolve.
            m_UnitsPrec.Add(DisplayUnitType.DUT_DECANEWTONS_PER_METER, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_KILONEWTON_METERS, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_KIP_FEET, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_KILOGRAMS_FORCE_PER_METER, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_TONNES_FORCE_PER_METER, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_POUND_FORCE_FEET, m_DecimalPrec);

            //Stress
            m_UnitsPrec.Add(DisplayUnitType.DUT_DECANEWTONS_PER_SQUARE_METER, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_NEWTONS_PER_SQUARE_MILLIMETER, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_KILONEWTONS_PER_SQUARE_METER, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_KIPS_PER_SQUARE_INCH, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_KIPS_PER_SQUARE_FOOT, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_KILOGRAMS_FORCE_PER_SQUARE_METER, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_TONNES_FORCE_PER_SQUARE_METER, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_NEWTONS_PER_SQUARE_METER, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_KILONEWTONS_PER_SQUARE_MILLIMETER, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_KILONEWTONS_PER_SQUARE_CENTIMETER, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_PASCALS, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_MEGAPASCALS, m_DecimalPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_BARS, m_DecimalPrec);

            //Area
            m_UnitsPrec.Add(DisplayUnitType.DUT_SQUARE_FEET, m_DecimalSquareInchPrec);
            // Square feet, square inches and acres use the square-inch table, while the metric
            // areas and hectares use the square metric table.
            m_UnitsPrec.Add(DisplayUnitType.DUT_SQUARE_INCHES, m_DecimalSquareInchPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_SQUARE_METERS, m_DecimalSquarePrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_SQUARE_CENTIMETERS, m_DecimalSquarePrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_SQUARE_MILLIMETERS, m_DecimalSquarePrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_ACRES, m_DecimalSquareInchPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_HECTARES, m_DecimalSquarePrec);

            //Volume
            m_UnitsPrec.Add(DisplayUnitType.DUT_CUBIC_YARDS, m_DecimalCubicInchPrec);
            // Cubic feet and cubic inches get the cubic-inch table, which section modulus also
            // reads when it is displayed in those units.
            m_UnitsPrec.Add(DisplayUnitType.DUT_CUBIC_FEET, m_DecimalCubicInchPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_CUBIC_INCHES, m_DecimalCubicInchPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_CUBIC_METERS, m_DecimalCubicPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_CUBIC_CENTIMETERS, m_DecimalCubicPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_CUBIC_MILLIMETERS, m_DecimalCubicPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_LITERS, m_DecimalCubicPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_GALLONS_US, m_DecimalCubicInchPrec);

            //Moment of inertia
            m_UnitsPrec.Add(DisplayUnitType.DUT_INCHES_TO_THE_FOURTH_POWER, m_DecimalFourthInchPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_FEET_TO_THE_FOURTH_POWER, m_DecimalFourthInchPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_METERS_TO_THE_FOURTH_POWER, m_DecimalFourthPrec);
            m_UnitsPrec.Add(DisplayUnitType.DUT_CENTIMETERS_TO_THE_FOURTH_POWER, m_DecimalFourthPrec);
            // m_UnitsPrec is filled last. Any display unit not listed in it keeps the row's
            // default precision even when its unit and representation resolve.
            m_UnitsPrec.Add(DisplayUnitType.DUT_MILLIMETERS_TO_THE_FOURTH_POWER, m_DecimalFourthPrec);
        }
        
        //! Clear primary maps
        public static void Clear()
        {
            // Empties every table, including the precision tables that m_UnitsPrec points to.
            // Until FillUnits runs again, GetUnitsSet returns only row defaults, and FillUnits can
            // then run without duplicate-key exceptions.
            m_SystemUnit.Clear();
            m_SystemUnit_SectionModulus.Clear();
            m_SystRepr.Clear();
            // Clearing a precision table empties it for every display unit that m_UnitsPrec links
            // to it.
            m_FractionalInchPrec.Clear();
            m_ArchitecturalPrec.Clear();
            m_DecimalPrec.Clear();
            m_DecimalSquarePrec.Clear();
            m_DecimalSquareInchPrec.Clear();
            m_DecimalCubicPrec.Clear();
            m_DecimalCubicInchPrec.Clear();
            m_DecimalFourthPrec.Clear();
            m_DecimalFourthInchPrec.Clear();
            m_DecimalInchPrec.Clear();
            m_DecimalDegreePrec.Clear();
            m_DegreeMinutePrec.Clear();
            m_RadianPrec.Clear();
            m_GradPrec.Clear();
            // m_UnitsPrec is cleared last, but its inner tables are already empty by then, so this
            // order does not change the outcome.
            m_UnitsPrec.Clear();
        }
    }
}
