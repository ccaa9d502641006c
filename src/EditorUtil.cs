/*
 * Attributes that attach a tooltip string to a field, plus a double minimum and maximum for the
 * clamp variant. They only hold these values.
 */
using UnityEngine;

public class SingleLineAttribute : PropertyAttribute {
    public SingleLineAttribute(string tooltip) {
        Tooltip = tooltip;
    }

    public string Tooltip { get; private set; }
}

public class SingleLineClampAttribute : SingleLineAttribute {
    /// <summary>
    /// The bounds are stored as given; nothing here checks that the minimum is below the maximum.
    /// </summary>
    public SingleLineClampAttribute(string tooltip, double minValue, double maxValue) : base(tooltip) {
        MinValue = minValue;
        MaxValue = maxValue;
    }

    public double MinValue { get; private set; }
    public double MaxValue { get; private set; }
}
