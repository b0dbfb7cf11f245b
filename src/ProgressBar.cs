using UnityEngine;

/// <summary>
/// Update also runs in the editor, so changing the fields previews the layout without entering play
/// mode.
/// </summary>
[ExecuteInEditMode]
public class ProgressBar : MonoBehaviour {
	public GameObject positive;
	public GameObject negative;
	public GameObject outline;
	public float outlineExtraLength;	// Allows the outline to be larger than the bar
	public float outlineXPosition;		// Allows the outline to be have a new centre point
	
	public float percent = 0.5f;
	public float width = 2;
	public float length = 20;
	public float thickness = 0.5f;
	public float border = 0.5f;
	public Vector3 globalMeetingPoint = Vector3.zero;
	public float minLength = 30f;
	
    /// <summary>
    /// The positive part never drops below minLength. Example: length 100, minLength 30, percent
    /// 0.5 gives 30 + 70 * 0.5 = 65.
    /// </summary>
    public float positiveLength{
        get {
			float newLength = length - minLength;
			return minLength + (newLength * percent);
		}
	}

    /// <summary>
    /// Whatever the positive part leaves of length, so 100 - 65 = 35 in the example above.
    /// </summary>
    public float negativeLength {
		get {
			return length - positiveLength;
		}
	}
	
	/// <summary>
	/// Local x where the positive part ends at the given percent, measured from the left end at
	/// -length / 2.
	/// </summary>
	public Vector3 GetPosAtPercent(float percent)
	{
		float halfLength = length * 0.5f;
		Vector3 pos = new Vector3(-halfLength + minLength + (length - minLength) * percent, 0, 0);
		return pos;
	}
	
	void Update () {
		// Kept above zero, so the positive part always has some size.
		percent = Mathf.Clamp(percent, 0.001f, 1f);
		
		float halfLength = length * 0.5f;

		if(outline != null && positive != null)
		{
			outline.transform.localScale = new Vector3(length + border + outlineExtraLength, width + border, 1);
			outline.transform.localPosition = new Vector3(outlineXPosition, outline.transform.localPosition.y, outline.transform.localPosition.z);
			positive.transform.localScale = new Vector3(positiveLength, thickness, width);
			// Centred at half its length from the left end, so the left edge stays fixed while the
			// bar shrinks.
			positive.transform.localPosition = new Vector3(-halfLength + positiveLength * 0.5f, 0, 0);
			globalMeetingPoint = (positive.transform.position + new Vector3(positiveLength/2,0,0));
		}
		

		if(negative != null)
		{
			negative.transform.localScale = new Vector3(negativeLength, thickness, width);
			// Mirrors the positive part from the right end, so the two parts meet at the same
			// point.
			negative.transform.localPosition = new Vector3(halfLength - negativeLength * 0.5f, 0, 0);
		}
	}
}
