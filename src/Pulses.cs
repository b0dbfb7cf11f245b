using UnityEngine;

/// <summary>
/// Makes its object pulse in size, in real time, until stopped.
/// </summary>
public class Pulses : MonoBehaviour
{
	public float amount = 0.1f;
	public float pulsesPerSecond = 1f;

	private Vector3 baseScale;
	private bool stopped;

	void Awake()
	{
		baseScale = transform.localScale;
	}

	void Update()
	{
		if (!stopped) {
			float phase = Time.realtimeSinceStartup * pulsesPerSecond * 2f * Mathf.PI;
			transform.localScale = baseScale * (1f + amount * Mathf.Sin(phase));
		}
	}

	void OnDisable()
	{
		transform.localScale = baseScale;
	}

	public void TriggerStop()
	{
		stopped = true;
		transform.localScale = baseScale;
	}

	public void TriggerStart()
	{
		stopped = false;
	}
}
