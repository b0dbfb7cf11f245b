/*
 * On Start, picks the renderer material from how many times the named shop item has been used this
 * round.
 */
using UnityEngine;

public class Quip_InstantGroup_MaterialChooser : MonoBehaviour 
{
	const string quipShopItemName = "ShopItem_Whistle";

	public GameObject objectToReplaceMaterials;
	public Material[] materials;

	public void Start () 
	{
		if(objectToReplaceMaterials == null)
		{
			Debug.LogError("Don't have an object to replace the materials on!");
			return;
		}

		if(materials.Length < 1)
		{
			Debug.LogError("Don't have any materials to use to replace!");
			return;
		}

		UserProfileManager userManager = UserProfileManager.instance;
		int numShopItemsUsed = userManager.itemBank.GetNumItemUsedInRound(quipShopItemName) - 1;

		// Subtracting one and clamping keeps the index in range. For example, 0 uses gives -1,
		// which clamps to index 0, and 5 uses with 3 materials gives index 2.
		numShopItemsUsed = Mathf.Clamp(numShopItemsUsed, 0, materials.Length - 1);
		objectToReplaceMaterials.renderer.material = materials[numShopItemsUsed];
	}
}
