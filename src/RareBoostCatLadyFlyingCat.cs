using System;
using UnityEngine;

public class RareBoostCatLadyFlyingCat : MonoBehaviour
{
    public JumpTween.JumpTweenSettings jumpSettings;
    public float delay;
    public float jumpTiming;
    private Cube targetCube;

    public System.Action callbackWhenDone;

    public void FlyToCube(Cube c)
    {
        targetCube = c;
        JumpTween jumper = this.gameObject.AddComponent<JumpTween>();

        Vector3 from = transform.localPosition;
        Vector3 to = Vector3.zero;
        jumper.Init(from, to, jumpSettings, delay, jumpTiming);
        jumper.callback = JumpFinished;
    }

    void JumpFinished()
    {
        if (callbackWhenDone != null)
        {
            callbackWhenDone();
        }

        targetCube.SetColour(Colour.RED);
        Destroy(gameObject);
    }
}
