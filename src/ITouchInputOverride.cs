using System.Collections.Generic;

/// <summary>
/// A source of touches that TouchInput reads instead of the device's, when one is set.
/// </summary>
public interface ITouchInputOverride
{
    IEnumerable<TouchData> touches { get; }
}
