/*
 * Moves this object inside the rectangle set by xLeft, xRight, yTop and yBottom so it follows the
 * last exploded cube whenever a group is finalised.
 */
using UnityEngine;

public class MultiplierController : MonoBehaviour
{
    public float xLeft;
    public float xRight;
    public float yTop;
    public float yBottom;


    public void Awake()
    {
        GroupActivationHandler.OnAfterGroupFinalised += CubesCleared;
    }

    public void OnDestroy()
    {
        GroupActivationHandler.OnAfterGroupFinalised -= CubesCleared;
    }

    public void CubesCleared(CubesCleared cleared)
    {
        TriggerDisplay();
    }

    public void TriggerDisplay()
    {
        var xRatio = (Scoring.lastExplodedCube.row * 1.0f) / CubeContainer.activeInstance.numberOfRows;
        var yRatio = (Scoring.lastExplodedCube.column * 1.0f) / CubeContainer.activeInstance.numberOfColumns;

        // The column ratio goes in as x and the row ratio as y; e.g. column 3 of 10 gives x =
        // xLeft + 0.3 × (xRight − xLeft).
        CenterOnPos(yRatio, xRatio);
    }

    public void CenterOnPos(float xRatio, float yRatio)
    {
        var wx = xLeft + xRatio * (xRight - xLeft);
        // A row ratio of 0 lands on yBottom and a ratio of 1 on yTop.
        var wy = yTop + (1 - yRatio) * (yBottom - yTop);
        transform.localPosition = new Vector3(wx, wy, transform.localPosition.z);
    }

}
