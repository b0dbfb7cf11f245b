using UnityEngine;

/// <summary>
/// A double tap on a cube uses one of the item there, if the player has one: the cube gets the
/// item's quip, which goes off at once (the whistle's instant group). While the item's tutorial
/// runs, only the cube it points at takes it.
/// </summary>
public class UseItemOnDoubleTap : MonoBehaviour
{
    public ShopItem item;
    public Quip.QuipType quipType = Quip.QuipType.INSTANT_GROUP;
    public TutorialItemWhistle itemTutorial;

    void OnEnable()
    {
        TouchInput.OnDoubleClickCube += HandleDoubleClickCube;
    }

    void OnDisable()
    {
        TouchInput.OnDoubleClickCube -= HandleDoubleClickCube;
    }

    void HandleDoubleClickCube(Cube cube)
    {
        PlayerItemBank bank = UserProfileManager.instance.itemBank;
        if (bank.GetQuantityOfItem(item) <= 0 || (itemTutorial != null && !itemTutorial.CanUseItemOnCube(cube))) {
            return;
        }
        bank.UseItemInRound(item);
        cube.AttachQuip(quipType);
        cube.GetQuipType(quipType).Activate(null);
    }
}
