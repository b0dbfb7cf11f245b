using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Cubes of one colour that touch. Two groups are equal when they hold the same cubes.
/// </summary>
public class CubeGroup : IEnumerable<Cube>
{
    public List<Cube> cubes { get; private set; }
    public bool manualGroup;

    public CubeGroup(Cube cube)
    {
        cubes = new List<Cube> { cube };
    }

    public CubeGroup(IEnumerable<Cube> groupCubes)
    {
        cubes = new List<Cube>(groupCubes);
    }

    public int Count { get { return cubes.Count; } }

    public int Size { get { return cubes.Count; } }

    /// <summary>
    /// The colour of the first cube.
    /// </summary>
    public Colour colour { get { return cubes.Count > 0 ? cubes[0].colour : Colour.INVALID; } }

    public void AddCube(Cube cube)
    {
        if (!cubes.Contains(cube)) {
            cubes.Add(cube);
        }
    }

    /// <summary>
    /// Adds the cubes of from to into. From keeps its cubes, so callers can still walk it.
    /// </summary>
    public static void Merge(CubeGroup into, CubeGroup from)
    {
        foreach (Cube cube in from.cubes) {
            into.AddCube(cube);
        }
    }

    public bool IsVisuallyGroupable()
    {
        return Size >= CubeContainer.minGroupSizeForVisuals;
    }

    /// <summary>
    /// True when the group holds every cube of its colour on the board.
    /// </summary>
    public bool IsCompleteGroup()
    {
        return CubeContainer.activeInstance.IsGroupWhole(this);
    }

    public bool IsWhole { get { return IsCompleteGroup(); } }

    public Cube GetRandomCube()
    {
        return ListUtils.RandomItem(cubes);
    }

    public IEnumerator<Cube> GetEnumerator()
    {
        return cubes.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public override bool Equals(object obj)
    {
        CubeGroup other = obj as CubeGroup;
        return other != null && other.Count == Count && new HashSet<Cube>(cubes).SetEquals(other.cubes);
    }

    public override int GetHashCode()
    {
        int hash = 0;
        foreach (Cube cube in cubes) {
            hash ^= RuntimeHelpers.GetHashCode(cube);
        }
        return hash;
    }
}
