using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RareBoostCatLady : BoostsPostGame
{
    public float chanceToAppearAfterCubesRespawned;
    public float chanceToAppearAfterDropTouch = 0.3f;

    public Animator catLadyAnimator;
    public string appearAnimation;


    public IntRange numCatsToThrow;
    public float timePerThrow = 0.1f;
    public RareBoostCatLadyFlyingCat flyingCatPrefab;

    public float animationInTime;
    public float animationOutTime;

    public float minTimeBetweenActivations = 3;
    private float lastActivationTime;

    void OnEnable()
    {
        TouchInput.OnMovedCubes += HandleOnMovedCubes;
        CubeContainer.OnCubesRespawned += HandleOnCubesRespawned;
    }

    void OnDisable()
    {
        TouchInput.OnMovedCubes -= HandleOnMovedCubes;
        CubeContainer.OnCubesRespawned -= HandleOnCubesRespawned;
    }

    void HandleOnCubesRespawned(List<Cube> obj)
    {
        if (CanActivate(chanceToAppearAfterCubesRespawned))
        {
            Activate();
        }
    }

    void HandleOnMovedCubes(CubeInteraction obj)
    {
         if (CanActivate(chanceToAppearAfterDropTouch))
        {
            Activate();
        }
    }

    bool CanActivate(float roll)
    {
        if (Time.realtimeSinceStartup > lastActivationTime + minTimeBetweenActivations)
        {
            return UnityEngine.Random.value < roll;
        }
        return false;
    }

    public override IEnumerator RunBoost()
    {
        GameInteraction gi = TouchInput.activeInstance.GetComponent<GameInteraction>();
        GridStorage<Cube> cubes = CubeContainer.activeInstance.table;

        yield return StartCoroutine(CatLadyBoostEnumerator());

        yield return gi.ClearWholeGroupEnumerator(cubes.First(c => c.colour == Colour.RED));
        yield return StartCoroutine(CatLadyBoostEnumerator());
        yield return gi.ClearWholeGroupEnumerator(cubes.First(c => c.colour == Colour.RED));
        yield return StartCoroutine(CatLadyBoostEnumerator());
        yield return gi.ClearWholeGroupEnumerator(cubes.First(c => c.colour == Colour.RED));
        yield return StartCoroutine(CatLadyBoostEnumerator());
    }

    void Activate()
    {
        lastActivationTime = Time.realtimeSinceStartup;
        StartCoroutine(CatLadyBoostEnumerator());
        catLadyAnimator.SetBool("Show", true);
    }

    IEnumerator CatLadyBoostEnumerator()
    {
        TouchInput.activeInstance.BlockInput();
		GameManager.activeInstance.timeManager.AddToPauseStack();
        TouchInput.activeInstance.CancelAllCubeInteractions();

        if (animationInTime > 0)
        {
            yield return new WaitForSeconds(animationInTime);
        }

        int numToThrow = numCatsToThrow.random;

        catsInTheAir = 0;
        IEnumerable<Cube> cubesToReplace = GetCubesToReplace(numToThrow);
        CubeContainer.activeInstance.NotifyCubesWillChangeColour(cubesToReplace, Colour.RED);
        foreach (Cube c in cubesToReplace)
        {
            ThrowCat(c);
            yield return new WaitForSeconds(timePerThrow);
        }

        if (animationOutTime > 0)
        {
            yield return new WaitForSeconds(animationOutTime);
        }
        while (catsInTheAir > 0)
        {
            yield return null;
        }

        catLadyAnimator.SetBool("Hide", true);

        CubeContainer.activeInstance.CubesDidChange();
        TouchInput.activeInstance.UnblockInput();
		GameManager.activeInstance.timeManager.RemoveFromPauseStack();
    }

    private IEnumerable<Cube> GetCubesToReplace(int numToThrow)
    {
        List<Colour> otherColours = CubeContainer.activeInstance.table.Select<Cube, Colour>(c => c.colour)
                                                                      .Distinct()
                                                                      .ToList();
        Colour col = otherColours.RandomItemNot(Colour.RED);

        return CubeContainer.activeInstance.table.Where(c => c.colour == col);
    }


    private int catsInTheAir;

    private void CatLanded()
    {
        catsInTheAir--;
    }

    private void ThrowCat(Cube c)
    {
        RareBoostCatLadyFlyingCat cat = GameObject.Instantiate(flyingCatPrefab) as RareBoostCatLadyFlyingCat;
        cat.transform.parent = c.transform;
        cat.transform.position = transform.position;
        catsInTheAir++;
        cat.callbackWhenDone = CatLanded;
        cat.FlyToCube(c);
    }
}
