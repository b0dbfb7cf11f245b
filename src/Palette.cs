using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The colours a board is spawned from. The inspector lists the colours; boosts may take some out
/// for a round and Reset puts them back.
/// </summary>
[Serializable]
public class Palette
{
    /// <summary>
    /// Every real colour, indexed by its value: Colours[i] == (Colour)i.
    /// </summary>
    public static IList<Colour> Colours { get { return ColourUtils.ALLColours; } }

    public Colour[] colours = new Colour[0];

    [NonSerialized]
    private List<Colour> _activeColours;

    public List<Colour> activeColours
    {
        get {
            if (_activeColours == null) {
                Reset();
            }
            return _activeColours;
        }
    }

    public IEnumerable<Colour> ActiveColours()
    {
        return activeColours;
    }

    public Colour RandomColour
    {
        get { return activeColours[UnityEngine.Random.Range(0, activeColours.Count)]; }
    }

    public Colour RandomColorNot(Colour colour)
    {
        return RandomColorNot(new List<Colour> { colour });
    }

    /// <summary>
    /// A random active colour not in the list; any active colour when the list holds them all.
    /// </summary>
    public Colour RandomColorNot(List<Colour> coloursToAvoid)
    {
        List<Colour> left = activeColours.FindAll(c => !coloursToAvoid.Contains(c));
        return left.Count > 0 ? left.RandomItem() : RandomColour;
    }

    /// <summary>
    /// Takes a random colour out of the active colours, until Reset.
    /// </summary>
    public void RemoveRandomOption()
    {
        activeColours.RemoveAt(UnityEngine.Random.Range(0, activeColours.Count));
    }

    public void Reset()
    {
        _activeColours = new List<Colour>(colours);
    }

    public static Color GetColourForColour(Colour colour)
    {
        switch (colour) {
            case Colour.BLUE: return new Color(0.2f, 0.45f, 1f);
            case Colour.GREEN: return new Color(0.3f, 0.85f, 0.3f);
            case Colour.ORANGE: return new Color(1f, 0.55f, 0.1f);
            case Colour.PURPLE: return new Color(0.6f, 0.3f, 0.9f);
            case Colour.RED: return new Color(0.95f, 0.2f, 0.2f);
            case Colour.YELLOW: return new Color(1f, 0.9f, 0.2f);
            case Colour.UNICORN: return new Color(1f, 0.6f, 0.85f);
            case Colour.GREY: return Color.grey;
            default: return Color.clear;
        }
    }
}
