using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The default spawn system: every cube gets a random palette colour, then each mandatory
/// sub-system runs on the same cubes, and one weighted sub-system may be picked by its weight
/// (the table weight for a new board, the refill weight after a clear).
/// </summary>
public class SSBlended : ISS
{
    class Weighted
    {
        public ISS system;
        public float tableWeight;
        public float refillWeight;
    }

    private readonly List<ISS> mandatory = new List<ISS>();
    private readonly List<Weighted> weighted = new List<Weighted>();

    public void Enable()
    {
    }

    public void Disable()
    {
    }

    public void AddMandatorySubSystem(ISS system)
    {
        mandatory.Add(system);
    }

    public void RemoveMandatorySubSystem(ISS system)
    {
        mandatory.Remove(system);
    }

    public void AddWeightedSubSystem(ISS system, float preBeginPlayWeight, float postBeginPlayWeight)
    {
        weighted.Add(new Weighted { system = system, tableWeight = preBeginPlayWeight, refillWeight = postBeginPlayWeight });
    }

    public void RemoveWeightedSubSystem(ISS system)
    {
        weighted.RemoveAll(w => w.system == system);
    }

    public void ChooseColoursForTable(GridStorage<Cube> table)
    {
        ColourRandomly(table);
        foreach (ISS system in mandatory.ToArray()) {
            system.ChooseColoursForTable(table);
        }
        ISS picked = PickWeighted(true);
        if (picked != null) {
            picked.ChooseColoursForTable(table);
        }
    }

    public void ChooseColoursForCubes(GridStorage<Cube> table, IEnumerable<Cube> cubesToReplace)
    {
        ColourRandomly(cubesToReplace);
        foreach (ISS system in mandatory.ToArray()) {
            system.ChooseColoursForCubes(table, cubesToReplace);
        }
        ISS picked = PickWeighted(false);
        if (picked != null) {
            picked.ChooseColoursForCubes(table, cubesToReplace);
        }
    }

    private static void ColourRandomly(IEnumerable<Cube> cubes)
    {
        Palette palette = CubeContainer.activeInstance.palette;
        foreach (Cube cube in cubes) {
            cube.SetColour(palette.RandomColour);
        }
    }

    /// <summary>
    /// One weighted sub-system, each with a chance of its weight; weights that add up to less
    /// than one leave the rest of the chance to none.
    /// </summary>
    private ISS PickWeighted(bool forTable)
    {
        float roll = Random.value;
        foreach (Weighted w in weighted) {
            roll -= forTable ? w.tableWeight : w.refillWeight;
            if (roll < 0) {
                return w.system;
            }
        }
        return null;
    }
}
