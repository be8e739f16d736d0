/*
 * Immutable value describing an input module: an adaptive flag, an input mode preset, a polar
 * pattern and an optional omni threshold. Equality compares all four fields, and the == and !=
 * operators defer to that Equals.
 */
using System;

namespace DORRAVEL.InfoPredict.Platform
{
    public struct InputModuleData : IEquatable<InputModuleData>
    {
        public bool IsAdaptive { get; }

        public InputModePresets InputMode { get; }

        public PolarPattern PolarPattern { get; }

        public OmniThreshold? OmniThreshold { get; }

        public InputModuleData(bool isAdaptive, InputModePresets inputMode, PolarPattern pattern, OmniThreshold? omniThreshold)
        {
            IsAdaptive = isAdaptive;
            InputMode = inputMode;
            PolarPattern = pattern;
            OmniThreshold = omniThreshold;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is InputModuleData))
            {
                return false;
            }

            return Equals((InputModuleData)obj);
        }

        public bool Equals(InputModuleData other)
        {
            // The lifted == on the nullable threshold is true when both are null or both hold
            // equal values, and false when only one side is null.
            return IsAdaptive == other.IsAdaptive
                    && InputMode == other.InputMode
                    && PolarPattern == other.PolarPattern
                    && OmniThreshold == other.OmniThreshold;
        }

        public override int GetHashCode()
        {
            // OmniThreshold adds nothing to the hash, yet equal values still hash alike, because
            // every term used here is also compared in Equals.
            var hashCode = -146128970;
            hashCode = hashCode * -1521134295 + base.GetHashCode();
            hashCode = hashCode * -1521134295 + IsAdaptive.GetHashCode();
            hashCode = hashCode * -1521134295 + InputMode.GetHashCode();
            hashCode = hashCode * -1521134295 + PolarPattern.GetHashCode();
            return hashCode;
        }

        public override string ToString()
        {
            // A null threshold is passed to string.Format as null and formats as an empty string.
            return string.Format("Adaptive:{0} InputMode: {1} PolarPattern: {2} OmniThreshold: {3}", IsAdaptive, InputMode, PolarPattern, OmniThreshold);
        }

        public static bool operator ==(InputModuleData first, InputModuleData second)
        {
            return first.Equals(second);
        }

        public static bool operator !=(InputModuleData first, InputModuleData second)
        {
            return !first.Equals(second);
        }
    }
}
