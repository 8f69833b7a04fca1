/*
 * Holds a score with its bounds and a lazily computed match, plus an ability amount and its scale,
 * and writes itself to and reads itself from a Hashtable. The first read of match derives it from
 * earnedPoints and max and caches it until reset. Setting match, including through FromJson or
 * clone, skips that derivation.
 */
using System;
using System.Collections;

public class ApplicationValue : JsonInterface
{
    public static readonly ApplicationValue DEFAULT = new ApplicationValue();

    public int earnedPoints;
    int _match;
    /// <summary>
    /// Starting at int.MinValue, max is raised to earnedPoints on the first read of match.
    /// </summary>
    public int max = int.MinValue;
    public int min = int.MaxValue;

    public double precision = 1;

    /// <summary>
    /// The amount an ability effect applies (damage, heal, modifier), and the factor its Scaled
    /// modifier operations are multiplied by.
    /// </summary>
    public int Value;
    public int scale = 1;

    bool needsCalculated = true;
    /// <summary>
    /// With earnedPoints 7 and max 10, the first read caches Utils.ApplyNoise(7, 10); with max
    /// below 7, max becomes 7 and match is 7.
    /// </summary>
    public int match {
        get {
            if (needsCalculated) {
                if (max < earnedPoints) {
                    max = earnedPoints;
                }
                if (earnedPoints != max) {
                    _match = Utils.ApplyNoise(earnedPoints, max);
                } else {
                    _match = earnedPoints;
                }
                needsCalculated = false;
            }
            return _match;
        } set {
            needsCalculated = false;
            _match = value;
        }
    }

    public void reset() {
        needsCalculated = true;
        precision = 1;
    }

    /// <summary>
    /// Returns n capped at max, so clampMax(12) with max 10 gives 10.
    /// </summary>
    public int clampMax(int n) {
        int a;
        if (n > max) {
            a = max;
        } else {
            a = n;
        }
        return a;
    }

    /// <summary>
    /// Caps the stored match directly, without running the lazy calculation.
    /// </summary>
    public void clampMax() {
        _match = clampMax(_match);
    }

    public ApplicationValue clone() {
        // Assigning match here leaves the copy's needsCalculated false, so the copy keeps this
        // object's computed match.
        return new ApplicationValue {earnedPoints = earnedPoints, max = max, min = min, precision = precision, match = match};
    }

    /// <summary>An amount of this value's kind multiplied by its scale (1 leaves it as it is).</summary>
    public int GetValueConsideringScale(int value) {
        return value * scale;
    }

    public ApplicationValue Clone() {
        ApplicationValue copy = clone();
        copy.Value = Value;
        copy.scale = scale;
        return copy;
    }

    public ApplicationValue() {
    }
    public ApplicationValue(Hashtable json) : base(json) {
    }

    /// <summary>
    /// Keys missing from the table leave the current field values in place.
    /// </summary>
    public override void FromJson(Hashtable json) {
        if (json.Contains("a")) {
            this.earnedPoints = (int)json["a"];
        }
        if (json.Contains("b")) {
            this.max = (int)json["b"];
        }
        if (json.Contains("c")) {
            this.min = (int)json["c"];
        }
        if (json.Contains("d")) {
            this.match = (int)json["d"];
        }
    }

    public override void ToJsonObject(Hashtable json) {
        // Read first: its lazy calculation may raise max, which is written below.
        int match = this.match;
        // Fields equal to DEFAULT are left out, so FromJson on a fresh instance restores them from
        // its defaults.
        if (this.earnedPoints != ApplicationValue.DEFAULT.earnedPoints) {
            json["a"] = this.earnedPoints;
        }
        if (this.max != ApplicationValue.DEFAULT.max) {
            json["b"] = this.max;
        }
        if (this.min != ApplicationValue.DEFAULT.min) {
            json["c"] = this.min;
        }
        if (match != ApplicationValue.DEFAULT.match) {
            json["d"] = match;
        }
    }
}
