/*
 * Keeps a shelf of toys made from finalised cube groups, sorted largest first, laid out on a grid
 * and capped at maxToys. Each suitable group becomes a MadeToy parented here; when the shelf is
 * full, the new toy replaces the smallest only if it has more cubes. After each addition every toy
 * is re-sorted and tweened to its grid slot, and labels show the biggest toy. Appear and hide
 * notifications slide the whole shelf out for inspection and back, and restart, quit or play
 * empties it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MadeToysCollection : MonoBehaviour
{
    public GameObject madeToyShellPrefab;
    public string madeToysLayer;
    MadeToy nextMadeToy;

    public List<MadeToy> madeToys = new List<MadeToy>();
    public float defaultToyScale = 1F;
    public bool hideIfEmpty;
    public bool spawnNewToyInPlace;

    protected Vector3 originalPosition;

    public Vector3 startPositionOfList = new Vector3(0, 0, 0);
    public Vector3 distanceBetweenToys = new Vector3(10, 0, 10);
    public Vector3 alternatingOffset = Vector3.zero;
    public Vector2 randomRangeToRotateY = Vector2.zero;
    public int toysPerRow = 10;
    public int maxToys = 25;

    public float shuffleTime = 1F;
    public iTween.EaseType shuffleEaseType = iTween.EaseType.easeInBack;

    public Vector3 inspectionDelta = new Vector3(5, 40, 0);

    public float inspectionTranslateTime = 1F;
    public iTween.EaseType inspectionTranslateEaseType = iTween.EaseType.easeInOutBounce;

    public float delayBeforeHide = 1F;

    public TextMesh labelToUpdateWithBiggestToyValue;
    public TextMesh labelToUpdateWithBiggestToySize;

    public bool destroyAfterHide;

    public NotifyMeOnSpecificEvent appearNotify;
    public NotifyMeOnSpecificEvent hideNotify;

    // debug
    public bool debugForceLayout;

    void Start() {
        GroupActivationHandler.OnGroupFinalised += HandleCubesCleared;
        TimeManager.OnRestartGame += HandleScoringOnStartGame;
        TimeManager.OnGameQuit += HandleScoringOnStartGame;
        ScoreScreen.OnPlayButtonClicked += HandleScoringOnStartGame;
        // Recorded once, so every hide tween returns to the same place however far inspections
        // have moved the shelf.
        originalPosition = transform.localPosition;
        appearNotify.StartListening(StartToyInspection);
        hideNotify.StartListening(EndToyInspection);
    }

    void OnDestroy() {
        appearNotify.StopListening();
        hideNotify.StopListening();
        GroupActivationHandler.OnGroupFinalised -= HandleCubesCleared;
        TimeManager.OnRestartGame -= HandleScoringOnStartGame;
        TimeManager.OnGameQuit -= HandleScoringOnStartGame;
        ScoreScreen.OnPlayButtonClicked -= HandleScoringOnStartGame;
    }

    public void StartToyInspection() {
        HandleScoringOnAfterGameKillCubes();
    }

    // only when game has completed
    void HandleScoringOnAfterGameKillCubes() {
        if (madeToys.Count > 0) {
            Hashtable moveParams = new Hashtable();
            Vector3 targetPosition = transform.localPosition;
            // The target is relative to the current position, so a second inspection before a hide
            // moves a further inspectionDelta.
            targetPosition += inspectionDelta;

            moveParams.Add("position", targetPosition);
            moveParams.Add("time", inspectionTranslateTime);
            moveParams.Add("easeType", inspectionTranslateEaseType);
            moveParams.Add("ignoretimescale", false);
            moveParams.Add("isLocal", false);
            // iTween sends TurnOnLights as a message to this object when the move ends.
            moveParams.Add("onComplete", "TurnOnLights");
            // Stops any running move first so an earlier inspection or hide tween does not fight
            // this one.
            iTween.Stop(this.gameObject, "MoveTo");
            iTween.MoveTo(gameObject, moveParams);
        }
    }
    
    void EndToyInspection() {
        Hashtable moveParams = new Hashtable();
        Vector3 targetPosition = transform.localPosition;
        targetPosition += inspectionDelta;

        moveParams.Add("delay", delayBeforeHide);
        moveParams.Add("position", originalPosition);
        // The return is five times slower than the outward move and starts after delayBeforeHide;
        // on completion HideAnimationFinished runs.
        moveParams.Add("time", inspectionTranslateTime * 5);
        moveParams.Add("easeType", iTween.EaseType.easeOutCirc);
        moveParams.Add("ignoretimescale", false);
        moveParams.Add("isLocal", false);
        moveParams.Add("onComplete", "HideAnimationFinished");
        moveParams.Add("onCompleteParams", this.gameObject);
        iTween.Stop(this.gameObject, "MoveTo");
        iTween.MoveTo(gameObject, moveParams);
    }

    void HandleScoringOnStartGame() {
        // RemoveToy only starts a shrink tween and does not touch the list, so the loop can
        // iterate it, and the list is cleared afterwards.
        foreach (MadeToy toy in madeToys) {
            RemoveToy(toy);
        }
        madeToys.Clear();

        EndToyInspection();
    }

    void HideAnimationFinished() {
        if (destroyAfterHide) {
            Destroy(gameObject);
        }
    }

    void RemoveToy(MadeToy mt) {
        Hashtable scaleParams = new Hashtable();
        scaleParams.Add("scale", Vector3.zero);
        scaleParams.Add("time", shuffleTime);
        scaleParams.Add("easeType", shuffleEaseType);
        scaleParams.Add("ignoretimescale", false);
        scaleParams.Add("isLocal", true);
        // When the shrink to zero ends, iTween sends DestroyToy to the toy's object.
        scaleParams.Add("onComplete", "DestroyToy");
        scaleParams.Add("onCompleteParams", mt);
        iTween.Stop(mt.gameObject, "Scale");
        iTween.ScaleTo(mt.gameObject, scaleParams);
    }

    IEnumerator HandleCubesCleared(CubesCleared cleared) {
        if (!CubesClearedHelper.IsSuitableForCollection(cleared)) {
            yield break;
        }

        if (madeToys.Count >= maxToys) {

            // The list is kept sorted largest first, so the last entry is the smallest; the new
            // group must have strictly more cubes to take its place, and groups of equal or
            // smaller size are dropped.
            if (cleared.group.cubes.Count > madeToys[madeToys.Count - 1].toySize) {
                MadeToy toyToRemove = madeToys[madeToys.Count - 1];
                madeToys.Remove(toyToRemove);
                RemoveToy(toyToRemove);
            }
            else {
                yield break;
            }
        }

        MadeToy mt = MadeToy.CreateToyFromGroup(cleared, madeToyShellPrefab);
        mt.SetValue(cleared.groupValue);
        
        mt.gameObject.SetLayerRecursively(LayerMask.NameToLayer(madeToysLayer));
        mt.transform.parent = transform;
        mt.transform.localScale *= defaultToyScale;

        madeToys.Add(mt);

		// Starting the new toy on the last slot lets the sort tween slide it from there to its
		// sorted slot.
		if (spawnNewToyInPlace) {
			mt.transform.localPosition = GetLocalPositionOfToyAtIndex(madeToys.Count()-1);
		}

        SortToys();

        // The new toy is first only when it sorts as largest; among equal sizes the unstable order
        // of List.Sort decides.
        if (madeToys[0] == mt) {
            if (labelToUpdateWithBiggestToyValue != null) {
				labelToUpdateWithBiggestToyValue.text = StringUtils.AddCommasToNumber( cleared.groupValue );
            }
            if (labelToUpdateWithBiggestToySize != null) {
                labelToUpdateWithBiggestToySize.text = cleared.groupSize.ToString();
            }
        }
    }

    int MadeToyComparer(MadeToy a, MadeToy b) {
        // Sorts descending by size: sizes 3 and 7 give 4, so the 7 comes first.
        return b.toySize - a.toySize;
    }

    protected void SortToys() {
        madeToys.Sort(MadeToyComparer);

        for (int i = 0; i < madeToys.Count; i++) {
            GameObject target = madeToys[i].gameObject;
            // Each sort draws a new random value for every toy, not just for the new one.
            target.setlry(UnityEngine.Random.Range(randomRangeToRotateY.x, randomRangeToRotateY.y));

            Hashtable moveParams = new Hashtable();
            moveParams.Add("position", GetLocalPositionOfToyAtIndex(i));
            moveParams.Add("time", shuffleTime);
            moveParams.Add("easeType", shuffleEaseType);
            moveParams.Add("ignoretimescale", false);
            moveParams.Add("isLocal", true);
            iTween.Stop(target, "MoveTo");
            iTween.MoveTo(target, moveParams);
        }
    }

    protected Vector3 GetLocalPositionOfToyAtIndex(int index) {
        // Fills rows of toysPerRow along x and steps rows along z; toysPerRow must be nonzero for
        // the division. With 10 per row, index 13 is row 1, column 3. The alternating offset lands
        // in a checkerboard: index 1 (row 0, column 1) and index 10 (row 1, column 0) get it,
        // index 11 does not.
        int row = Mathf.FloorToInt(index / toysPerRow);
        int col = (index) % toysPerRow;

        Vector3 localStartPosition = startPositionOfList;
        Vector3 localDelta = new Vector3(distanceBetweenToys.x * col, 0, distanceBetweenToys.z * row);
        Vector3 altDelta = ((((row + col % 2) % 2) != 0) ? alternatingOffset : Vector3.zero);

        return localStartPosition + localDelta + altDelta;
    }
}
