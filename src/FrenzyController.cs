using System;

/// <summary>
/// Tells the frenzy level of play: 0 normal, 1 frenzy, 2 epic frenzy.
/// </summary>
public static class FrenzyController
{
    public static event Action<int> OnFrenzyLevelChanged;
}
