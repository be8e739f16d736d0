/*
 * Immutable value that pairs an AFS on/off flag with a DFBC preset and compares by value, so two
 * instances are equal exactly when both fields match, and ==, != and the hash all follow that
 * Equals.
 */
using System;

namespace DORRAVEL.InfoPredict.Platform
{
    public struct FeedbackReductionPreset : IEquatable<FeedbackReductionPreset>
    {
        public bool AfsEnabled { get; }

        public DfbcPresets DfbcPreset { get; }

        public FeedbackReductionPreset(bool afsEnabled, DfbcPresets preset)
        {
            AfsEnabled = afsEnabled;
            DfbcPreset = preset;
        }

        public override bool Equals(object obj)
        {
            // A boxed value of any other type, or null, is never equal; a matching box is unboxed
            // and compared field by field.
            if (!(obj is FeedbackReductionPreset))
            {
                return false;
            }

            return Equals((FeedbackReductionPreset)obj);
        }

        public bool Equals(FeedbackReductionPreset other)
        {
            return AfsEnabled == other.AfsEnabled && DfbcPreset == other.DfbcPreset;
        }

        public static bool operator ==(FeedbackReductionPreset first, FeedbackReductionPreset second)
        {
            return first.Equals(second);
        }

        public static bool operator !=(FeedbackReductionPreset first, FeedbackReductionPreset second)
        {
            return !first.Equals(second);
        }

        public override string ToString()
        {
            return string.Format("AfsEnabled: {0} DfbcPreset: {1}", AfsEnabled, DfbcPreset.ToString());
        }

        public override int GetHashCode()
        {
            // The fields are mixed by repeated multiply-and-add, so equal pairs give equal hashes
            // and swapping field values usually changes the result.
            var hashCode = -1417231729;
            hashCode = hashCode * -1521134295 + base.GetHashCode();
            hashCode = hashCode * -1521134295 + AfsEnabled.GetHashCode();
            hashCode = hashCode * -1521134295 + DfbcPreset.GetHashCode();
            return hashCode;
        }
    }
}
