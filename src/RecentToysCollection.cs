/*
 * Shows the most recent toys on a fixed set of attach points, newest first. Each suitable group
 * finished at collectionStage outside the tutorial becomes a toy placed at appearPoint. It waits
 * there until no slot tween is running, then joins the front of the list and every toy tweens one
 * slot along. Toys beyond the number of attach points are deleted, and restart, quit or play
 * removes them all.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RecentToysCollection : MonoBehaviour
{
    public GameObject madeToyShellPrefab;
    public string madeToysLayer;
    MadeToy nextMadeToy;

    public List<MadeToy> madeToys = new List<MadeToy>();
    public float defaultToyScale = 1F;
    public bool hideIfEmpty;

    public GroupActivationOrder collectionStage = GroupActivationOrder.GroupFinalized;

    public Transform appearPoint;
    public Transform[] attachPoints;
    public float stepTweenDuration;
    public GoEaseType stepTweenEase;

    private MadeToy toyInWaiting;
    /// <summary>
    /// Counts slot tweens in flight; a new toy waits while this is above zero so one shift never
    /// starts in the middle of another.
    /// </summary>
    private int activeTweens = 0;
    
    void Start() {
        GroupActivationHandler.OnGroupActivated[this.collectionStage] += HandleCubesCleared;
        TimeManager.OnRestartGame += Reset;
        TimeManager.OnGameQuit += Reset;
        ScoreScreen.OnPlayButtonClicked += Reset;
    }

    void OnDestroy() {
        GroupActivationHandler.OnGroupActivated[this.collectionStage] -= HandleCubesCleared;
        TimeManager.OnRestartGame -= Reset;
        TimeManager.OnGameQuit -= Reset;
        ScoreScreen.OnPlayButtonClicked -= Reset;
    }

    private void Reset() {
        if (this.toyInWaiting != null) {
            Destroy(this.toyInWaiting.gameObject);
            this.toyInWaiting = null;
        }

        foreach (MadeToy toy in this.madeToys) {
            DeleteMadeToy(toy);
        }

        this.madeToys.Clear();
    }

    private IEnumerator HandleCubesCleared(CubesCleared cleared) {
        if (!CubesClearedHelper.IsSuitableForCollection(cleared) || GameManager.activeInstance.IsTutorialRunning()) {
            yield break;
        }

        MadeToy mt = MadeToy.CreateToyFromGroup(cleared, madeToyShellPrefab);
        mt.SetValue(cleared.groupValue);
        
        mt.gameObject.SetLayerRecursively(LayerMask.NameToLayer(madeToysLayer));
        mt.transform.parent = this.appearPoint.parent;
        mt.transform.localScale *= defaultToyScale;

        mt.transform.localPosition = this.appearPoint.localPosition;
        mt.transform.localRotation = this.appearPoint.localRotation;
        mt.transform.localScale = this.appearPoint.localScale;
        
        StartCoroutine(this.QueueReposition(mt));
    }

    IEnumerator QueueReposition(MadeToy toy) {
        // Only one toy waits at a time: a newer arrival destroys the earlier waiting toy, so a
        // burst of clears keeps only the latest.
        if (this.toyInWaiting != null) {
            Destroy(this.toyInWaiting.gameObject);
            this.toyInWaiting = null;
        }

        this.toyInWaiting = toy;

        while (this.activeTweens > 0) {
            yield return new WaitForEndOfFrame();
        }

        // Null here if Reset ran during the wait or if another waiting coroutine already placed
        // the newer toy.
        if (this.toyInWaiting != null) {
            this.madeToys.Insert(0, this.toyInWaiting);
            this.toyInWaiting = null;
            this.RepositionToys();
        }
    }

    private void RepositionToys() {
        List<MadeToy> toys = new List<MadeToy>();
        int counter = 0;
        foreach (MadeToy toy in this.madeToys) {
            // Slot index equals list index, so the newest toy goes to attachPoints[0]; with three
            // points, a fourth toy is collected for deletion.
            if (counter < this.attachPoints.Length) {
                Transform transform = this.attachPoints[counter];
                Go.to(
                    toy.transform,
                    this.stepTweenDuration,
                    new GoTweenConfig()
                        .setEaseType(this.stepTweenEase)
                        .scale(transform.localScale, false)
                        .localPosition(transform.localPosition, false)
                        .localRotation(transform.localRotation, false)
                        .onComplete(obj => this.activeTweens--)
                        .onStart(obj => this.activeTweens++));
                counter++;
            }
            else {
                toys.Add(toy);
            }
        }

        // Deleted after the loop because the list cannot change while it is being enumerated.
        foreach (MadeToy toy in toys) {
            this.DeleteMadeToy(toy);
            this.madeToys.Remove(toy);
        }
    }

    void DeleteMadeToy(MadeToy toDestroy) {
        // Stops the toy's tweens before it is destroyed, taking each one off the counter.
        foreach (GoTween tween in Go.tweensWithTarget(toDestroy.transform, false)) {
            tween.destroy();
            this.activeTweens--;
        }

        Destroy(toDestroy.gameObject);
    }
}
