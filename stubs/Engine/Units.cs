// Stand-in for the steel engine's unit types (Autodesk.AdvanceSteel.DotNetRoots.Units): a unit set
// keeps, per unit type, the keys of a unit, its representation and its precision.
using System.Collections.Generic;

namespace Autodesk.AdvanceSteel.DotNetRoots.Units
{
    public class Unit
    {
        public enum eUnitType { kSectionModulus, kMomentOfInertia, kNull, kDistance, kArea, kVolume, kAngle, kForce, kMoment, kStress }
        public enum eSystemUnits { kSectionModulusInch, kMomentOfInertiaInch, kDistanceFeet, kAreaSquareInch, kVolumeCubicInch, kAngleDegree, kForceKip, kMomentKipFoot, kStressKiloNewtonPerSquareCentimeter, kDistanceInch, kDistanceMeter, kDistanceDecimeter, kDistanceCentimeter, kDistanceMillimeter, kAngleDegreeMinuteSecond, kAngleRadian, kAngleGrad, kAreaSquareFeet, kAreaSquareMeter, kAreaSquareCentimeter, kAreaSquareMillimeter, kHectare, kVolumeCubicYard, kVolumeCubicFeet, kVolumeCubicMeter, kVolumeCubicCentimeter, kVolumeCubicMillimeter, kVolumeLiter, kSectionModulusMeter, kSectionModulusCentimeter, kSectionModulusMillimeter, kForceNewton, kForceDecaNewton, kForceKiloNewton, kForceKilogramForce, kForceTonneForce, kForceMegaNewton, kMomentDecaNewtonMeter, kMomentKiloNewtonMeter, kMomentKilogramForceMeter, kMomentTonneForceMeter, kMomentNewtonMeter, kMomentMegaNewtonMeter, kMomentOfInertiaMeter, kMomentOfInertiaCentimeter, kMomentOfInertiaMillimeter, kStressKiloNewtonPerSquareMeter, kStressNewtonPerSquareMillimeter, kStressKipPerSquareFoot, kStressKilogramForcePerSquareMeter, kStressTonneForcePerSquareMeter, kStressPascal, kStressMegaPascal, kStressBar }
        public enum eSystemRepresentation { kVolumeImperial, kMomentOfInertiaImperial, kDistanceArchitectural, kAreaImperial, kAngleDecimal, kReal, kDistanceUniversal, kDistanceFractional, kAngleDMS, kAngleRadian, kAngleGrad, kAreaMetric, kVolumeMetric, kMomentOfInertiaMetric }
        public enum eUnitsPrecision { kDistanceMetric00, kDistanceArchitectural000, kInch, kInch0, kInch00, kInch000, kInch0000, kInch00000, kInch000000, kInch0000000, kInch00000000, kDistanceArchitectural, kDistanceArchitectural0, kDistanceArchitectural00, kDistanceArchitectural0000, kDistanceArchitectural00000, kDistanceArchitectural000000, kDistanceArchitectural0000000, kDistanceArchitectural00000000, kDistanceMetric, kDistanceMetric0, kDistanceMetric000, kDistanceMetric0000, kDistanceMetric00000, kDistanceMetric000000, kCrossSectionMetric, kCrossSectionMetric0, kCrossSectionMetric00, kCrossSectionMetric000, kCrossSectionMetric0000, kCrossSectionMetric00000, kCrossSectionMetric000000, kSqInch, kSqInch0, kSqInch00, kSqInch000, kSqInch0000, kSqInch00000, kSqInch000000, kVolumetric, kVolumetric0, kVolumetric00, kVolumetric000, kVolumetric0000, kVolumetric00000, kVolumetric000000, kCuInch, kCuInch0, kCuInch00, kCuInch000, kCuInch0000, kCuInch00000, kCuInch000000, kSectionModulusMetric, kSectionModulusMetric0, kSectionModulusMetric00, kSectionModulusMetric000, kSectionModulusMetric0000, kSectionModulusMetric00000, kSectionModulusMetric000000, kSectionModulusMetricInch0, kSectionModulusMetricInch00, kSectionModulusMetricInch000, kSectionModulusMetricInch0000, kSectionModulusMetricInch00000, kSectionModulusMetricInch000000, kSectionModulusMetricInch0000000, kDistanceInch, kDistanceInch0, kDistanceInch00, kDistanceInch000, kDistanceInch0000, kDistanceInch00000, kDistanceInch000000, kAngle, kAngle0, kAngle00, kAngle000, kAngle0000, kAngle00000, kAngle000000, kAngle0000000, kAngle00000000, kAngleDMS, kAngleDMS0, kAngleDMS00, kAngleDMS000, kAngleDMS0000, kAngleDMS00000, kAngleDMS000000, kRadian0, kRadian00, kRadian000, kRadian0000, kRadian00000, kRadian000000, kRadian0000000, kRadian00000000, kRadian000000000, kGrade0, kGrade00, kGrade000, kGrade0000, kGrade00000, kGrade000000, kGrade0000000, kGrade00000000, kGrade000000000 }

        public eSystemUnits UnitKey { get; private set; }
        public eSystemRepresentation ReprKey { get; private set; }
        public eUnitsPrecision PrecisionKey { get; private set; }

        public void setKeys(int unit, int repr, int prec)
        {
            UnitKey = (eSystemUnits)unit;
            ReprKey = (eSystemRepresentation)repr;
            PrecisionKey = (eUnitsPrecision)prec;
        }

        public void getKeys(out int unit, out int repr, out int prec)
        {
            unit = (int)UnitKey;
            repr = (int)ReprKey;
            prec = (int)PrecisionKey;
        }
    }

    public class UnitsSet
    {
        readonly Dictionary<Unit.eUnitType, Unit> _units = new Dictionary<Unit.eUnitType, Unit>();

        public void SetUnit(Unit.eUnitType type, int unit, int repr, int prec)
        {
            var u = new Unit();
            u.setKeys(unit, repr, prec);
            _units[type] = u;
        }

        /// <summary>The unit set for the type, or null when none was set.</summary>
        public Unit GetUnit(Unit.eUnitType type)
        {
            Unit u;
            return _units.TryGetValue(type, out u) ? u : null;
        }
    }
}
