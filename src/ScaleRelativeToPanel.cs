/*
 * Scales this object by how tall its panel's clip range is compared with a default height; this
 * runs once in Start, also in edit mode. For example, a default height of 640 and a current height
 * of 960 give defaultScale * 1.5.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScaleRelativeToPanel : MonoBehaviour
{
	public UIPanel					panel;
	public Vector3					defaultScale;
	public float					panelDefaultHeight;
	public bool						debugTakeCurrentAsDefault;

	void Start()
	{
		if ( panel == null )
		{
			panel = GameObjectUtils.GetComponentInParentHeirarchy<UIPanel>(gameObject);
		}
        UpdateScaling();
    }

    private void UpdateScaling()
    {
        float currentHeight = panel.clipRange.w;

        float pec = currentHeight / panelDefaultHeight;

        transform.localScale = defaultScale * pec;
    }
}
