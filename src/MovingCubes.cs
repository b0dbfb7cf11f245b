/*
 * Tracks which cubes are currently picked up, kept up to date by the static TouchInput pick-up and
 * drop events it subscribes to on construction. Destroy removes those handlers; while they stay
 * subscribed, the static events keep a reference to the instance. LateUpdate compares the set with
 * a snapshot from its previous call and stores the result in hasChanged.
 */
using System;
using System.Collections.Generic;

public class MovingCubes : IEnumerable<Cube>
{
  public HashSet<Cube> cubes { get; private set; }
  public HashSet<Cube> cubesLastFrame { get; private set; }
  public bool hasChanged;

  public MovingCubes()
  {
    cubes = new HashSet<Cube>();
    cubesLastFrame = new HashSet<Cube>();

    TouchInput.OnCubesPickedUp += AddCubesToList;
    TouchInput.OnCubesDropped += RemoveCubesFromList;
  }

  #region IEnumerable impl
  System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
  {
    return GetEnumerator();
  }
  #endregion

  public void Clear()
  {
    // Only the current set is cleared, so the next LateUpdate reports a change if the set held
    // cubes.
    cubes.Clear();
  }

  public void Destroy()
  {
    TouchInput.OnCubesPickedUp -= AddCubesToList;
    TouchInput.OnCubesDropped -= RemoveCubesFromList;
  }

  public bool Contains(Cube c)
  {
    return cubes.Contains(c);
  }

  public bool ContainsAny(IEnumerable<Cube> cubes)
  {
    foreach (Cube cube in cubes)
      if (this.cubes.Contains(cube))
        return true;

    return false;
  }

  private void AddCubesToList(IEnumerable<Cube> toAdd)
  {
    cubes.UnionWith(toAdd);
  }

  private void RemoveCubesFromList(IEnumerable<Cube> toRemove)
  {
    cubes.ExceptWith(toRemove);
  }

  #region IEnumerable impl

  public IEnumerator<Cube> GetEnumerator()
  {
    return cubes.GetEnumerator();
  }

  #endregion

  public void LateUpdate()
  {
    hasChanged = !cubes.SetEquals(cubesLastFrame);
    // A fresh copy is needed because cubes is changed in place; keeping the same reference would
    // make the next comparison always equal.
    cubesLastFrame = new HashSet<Cube>(cubes);
  }
}
