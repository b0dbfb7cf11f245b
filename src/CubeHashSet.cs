/*
 * A 64-bit mask used as a set of cubes: each cube maps to one bit taken from its row and column,
 * and adding, removing, membership and equality are bit operations on that value. Because it is a
 * struct, Add and Remove on a copy leave the original unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public struct CubeHashSet :  IEquatable<CubeHashSet>
{
  private ulong hash;

  public CubeHashSet(System.Collections.Generic.IEnumerable<Cube> range) : this()
  {
    if (range != null)
      AddRange(range);
  }

  public static bool CompareCubeGroups(System.Collections.Generic.IEnumerable<Cube> g1, System.Collections.Generic.IEnumerable<Cube> g2)
  {
    // Two groups compare equal when they set the same bits, whatever their order or repeats.
    return Hash(g1) == Hash(g2);
  }

  public bool Equals(CubeHashSet other)
  {
    return other.hash == hash;
  }

  public bool Contains(Cube c)
  {
    return (hash & Hash(c)) != 0;
  }

  public static ulong Hash(Cube c)
  {
    // The bit position is row * 7 + column; for example, row 2, column 3 sets bit 17.
    return 1UL << ((c.row * 7) + c.column);
  }

  public static ulong Hash(System.Collections.Generic.IEnumerable<Cube> range)
  {
    ulong h = 0;
    foreach (Cube c in range)
    {
      h |= Hash(c);
    }
    return h;
  }

  public void Add(Cube c)
  {
    hash |= Hash(c);
  }

  public void Remove(Cube c)
  {
    hash &= ~Hash(c);
  }

  public void AddRange(System.Collections.Generic.IEnumerable<Cube> range)
  {
    hash |= Hash(range);
  }

  public int Count()
  {
    ulong b = hash;
    int count = 0;
    // Each pass clears the lowest set bit, so the loop runs once per set bit; for example, 0b1011
    // takes three passes.
    for (count = 0; b != 0; count++)
      b &= b - 1;

    return count;
  }
}

public static class CubeHashSetUtils
{
  public static bool Contains(this CubeHashSet set, System.Collections.Generic.IEnumerable<Cube> cubes)
  {
    return cubes.Any(c => set.Contains(c));
  }
}
