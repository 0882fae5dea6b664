/*
 * Checks UnitsTransform.GetUnitsSet, which turns a document's unit settings into the engine's
 * UnitsSet, giving each engine unit type a unit, a representation and a precision. A metric
 * document gives metric values for every type listed; feet and fractional inches take their
 * precision in inches; and a lookup that misses keeps the values the row starts with, as the last
 * test shows for a unit and a precision.
 */
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.Revit.DB;
using Xunit;

namespace RvtSteelConnectionsUI.Tests
{
    public class UnitsTransformTests : IClassFixture<AddInHost>
    {
        /// <summary>
        /// All three keys must match, since a unit can be right while its representation or
        /// precision falls back.
        /// </summary>
        static void AssertUnit(UnitsSet units, Unit.eUnitType type, Unit.eSystemUnits unit, Unit.eSystemRepresentation repr, Unit.eUnitsPrecision prec)
        {
            var actual = units.GetUnit(type);
            Assert.Equal(unit, actual.UnitKey);
            Assert.Equal(repr, actual.ReprKey);
            Assert.Equal(prec, actual.PrecisionKey);
        }

        [Fact]
        public void AMetricDocumentGivesTheEngineMetricUnits()
        {
            var units = UnitsTransform.GetUnitsSet(new Document("Metric", new Units(UnitSystem.Metric)));
            AssertUnit(units, Unit.eUnitType.kDistance, Unit.eSystemUnits.kDistanceMillimeter, Unit.eSystemRepresentation.kReal, Unit.eUnitsPrecision.kDistanceMetric);
            // kNull gets the same values as distance.
            AssertUnit(units, Unit.eUnitType.kNull, Unit.eSystemUnits.kDistanceMillimeter, Unit.eSystemRepresentation.kReal, Unit.eUnitsPrecision.kDistanceMetric);
            AssertUnit(units, Unit.eUnitType.kSectionModulus, Unit.eSystemUnits.kSectionModulusCentimeter, Unit.eSystemRepresentation.kVolumeMetric, Unit.eUnitsPrecision.kVolumetric00);
            AssertUnit(units, Unit.eUnitType.kVolume, Unit.eSystemUnits.kVolumeCubicMeter, Unit.eSystemRepresentation.kVolumeMetric, Unit.eUnitsPrecision.kVolumetric00);
            AssertUnit(units, Unit.eUnitType.kMomentOfInertia, Unit.eSystemUnits.kMomentOfInertiaCentimeter, Unit.eSystemRepresentation.kMomentOfInertiaMetric, Unit.eUnitsPrecision.kSectionModulusMetric00);
            AssertUnit(units, Unit.eUnitType.kArea, Unit.eSystemUnits.kAreaSquareMeter, Unit.eSystemRepresentation.kAreaMetric, Unit.eUnitsPrecision.kCrossSectionMetric00);
            AssertUnit(units, Unit.eUnitType.kAngle, Unit.eSystemUnits.kAngleDegree, Unit.eSystemRepresentation.kAngleDecimal, Unit.eUnitsPrecision.kAngle00);
            // Force and moment show the precision with two decimals, stress with one.
            AssertUnit(units, Unit.eUnitType.kForce, Unit.eSystemUnits.kForceKiloNewton, Unit.eSystemRepresentation.kReal, Unit.eUnitsPrecision.kDistanceMetric00);
            AssertUnit(units, Unit.eUnitType.kMoment, Unit.eSystemUnits.kMomentKiloNewtonMeter, Unit.eSystemRepresentation.kReal, Unit.eUnitsPrecision.kDistanceMetric00);
            AssertUnit(units, Unit.eUnitType.kStress, Unit.eSystemUnits.kStressMegaPascal, Unit.eSystemRepresentation.kReal, Unit.eUnitsPrecision.kDistanceMetric0);
        }

        [Fact]
        public void FeetAndFractionalInchesTakeTheirPrecisionInInches()
        {
            var imperial = new Units(UnitSystem.Imperial);
            // 1/384 of a foot is 12 / 384 = 1/32 inch, which gives the five-zero architectural
            // precision expected below.
            imperial.SetFormatOptions(UnitType.UT_Length, new FormatOptions(DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES, 1.0 / 384));
            var units = UnitsTransform.GetUnitsSet(new Document("Imperial", imperial));
            AssertUnit(units, Unit.eUnitType.kDistance, Unit.eSystemUnits.kDistanceFeet, Unit.eSystemRepresentation.kDistanceArchitectural, Unit.eUnitsPrecision.kDistanceArchitectural00000);
            // Section modulus follows the imperial system into inches.
            AssertUnit(units, Unit.eUnitType.kSectionModulus, Unit.eSystemUnits.kSectionModulusInch, Unit.eSystemRepresentation.kVolumeImperial, Unit.eUnitsPrecision.kCuInch00);
        }

        [Fact]
        public void ALookupThatMissesKeepsTheRowsDefaults()
        {
            var units = new Units(UnitSystem.Metric);
            // No precision has the key 1 / 0.5 = 2, and this display unit has no engine unit or
            // representation of its own.
            units.SetFormatOptions(UnitType.UT_Length, new FormatOptions(DisplayUnitType.DUT_METERS, 0.5));
            units.SetFormatOptions(UnitType.UT_Force, new FormatOptions(DisplayUnitType.DUT_DECANEWTONS_PER_METER, 0.001));
            var set = UnitsTransform.GetUnitsSet(new Document("Odd", units));
            // The meter unit is found, but the precision lookup for 0.5 misses, so distance keeps
            // kReal and the architectural precision.
            AssertUnit(set, Unit.eUnitType.kDistance, Unit.eSystemUnits.kDistanceMeter, Unit.eSystemRepresentation.kReal, Unit.eUnitsPrecision.kDistanceArchitectural000);
            // Force keeps kForceKip and kReal, while its precision 0.001 gives the key 1 / 0.001 =
            // 1000 and kDistanceMetric000, not the metric kDistanceMetric00.
            AssertUnit(set, Unit.eUnitType.kForce, Unit.eSystemUnits.kForceKip, Unit.eSystemRepresentation.kReal, Unit.eUnitsPrecision.kDistanceMetric000);
        }
    }
}
