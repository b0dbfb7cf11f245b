/*
 * Leaderboard row variant that the animator uses for flash and glow effects. StopAnimation stops
 * every listed particle system and cross-fades each glow sprite's fade-out clip over 0.2 seconds.
 */
using UnityEngine;

public class LeaderboardProfilePlayersRow : LeaderboardProfileRow {

	public GameObject flash;
	public GameObject screenFlash;
	public GameObject[] glowSprites;

	public ParticleSystem[] particleSystems;

	public void StopAnimation()
	{
		foreach (ParticleSystem pSys in particleSystems)
		{
			pSys.Stop();
		}

		foreach(GameObject glow in glowSprites)
		{
			glow.animation.CrossFade("GlowPlayersRow_ScrollUVFadeout", 0.2f);
		}
	}

}
