namespace Dravenex.Numbers
{
    /// <summary>
    /// What a number measures; each measure but None and Percentage has its own unit enum.
    /// </summary>
    public enum NumberMeasure
    {
        None,
        Length,
        Time,
        Angle,
        FontSize,
        Percentage
    }

    public enum LengthUnit
    {
        Millimeter,
        Inch,
        Centimeter,
        Meter
    }

    public enum TimeUnit
    {
        Millisecond,
        Second,
        Minute
    }

    public enum AngleUnit
    {
        Degree,
        Radian
    }

    public enum FontSizeUnit
    {
        Millimeter,
        Pica,
        Point
    }

    public enum NumberBase
    {
        Decimal,
        Custom
    }
}
