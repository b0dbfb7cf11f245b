/*
 * Plays a high-score reveal after the game-over transition: a badge and the score label slide from
 * start to target positions, then a sound plays and particles burst. A flag set by the profile
 * manager's high-score event is consumed by TransGameOverCompleted, which starts the slide
 * coroutine. The badge tween's completion callback ends the animation, restarts the pulses and
 * schedules the particles. Reset runs on each game start, stopping the slides and putting both
 * objects back.
 */
using UnityEngine;
using System.Collections;

public class DisplayHighScore : MonoBehaviour {

    public UISprite highScoreBadge;

    public UILabel score;



    public Pulses[] pulses;

    public ParticleSystem[] particles;



    public Vector3 badgeStartPosition;

    public Vector3 badgeTargetPosition;

    public float badgeTravelTime;

    public iTween.EaseType badgeEaseType;



    public Vector3 scoreStartPosition;

    public Vector3 scoreTargetPosition;
    
    public float scoreDelay;

    public float scoreTravelTime;

    public iTween.EaseType scoreEaseType;

    public float particleDelay;

    public AudioSource completedSound;


    // State
    private bool willShowHighScore;

    /// <summary>
    /// True from the start of the slide until CancelAnimation; it stops a second slide from
    /// starting on top of a running one.
    /// </summary>
    private bool isAnimating;

    void Awake()
    {
        UserProfileManager.AchievedNewHighScoreOnGameOver += WillShowHighScore;

        TimeManager.OnStartGame += Reset;
    }

    void OnDestroy()
    {
        UserProfileManager.AchievedNewHighScoreOnGameOver -= WillShowHighScore;

        TimeManager.OnStartGame -= Reset;
    }

    void WillShowHighScore( int oldScore, int newHighScore )
    {
        // An old score of 0 never shows the badge, so a first-ever score doesn't count; e.g. 0 to
        // 500 gives false, 300 to 500 gives true.
        willShowHighScore = newHighScore > oldScore && oldScore > 0;
    }

    
    public void TransGameOverCompleted()
    {
        if (willShowHighScore)
        {
            if (!isAnimating)
            {
                StartCoroutine("TransitionInHighScore");
            }

            // The flag is cleared even when a slide was already running, so each high score is
            // shown at most once.
            willShowHighScore = false;
        }
    }

    

    IEnumerator TransitionInHighScore()
    {
        isAnimating = true;
        
        foreach (var pulse in pulses)
        {
            pulse.TriggerStop();
        }

        foreach (var particle in particles)
        {
            particle.Stop();
        }

        // Positions are set only after this one-second pause, so the badge and label stay where
        // they are until then.
        yield return new WaitForSeconds(1f);
    
        highScoreBadge.gameObject.transform.localPosition = badgeStartPosition;

        score.gameObject.transform.localPosition = scoreStartPosition;

        Hashtable badgeSettings = new Hashtable();
        badgeSettings.Add("position", badgeTargetPosition);
        badgeSettings.Add("time", badgeTravelTime);
        badgeSettings.Add("delay", 0);
        badgeSettings.Add("easeType", badgeEaseType);
        badgeSettings.Add("ignoretimescale", false);
        badgeSettings.Add("isLocal", true);
        // Only the badge tween calls HighscoreAnimComplete on this object; the score tween has its
        // own delay and no callback.
        badgeSettings.Add("oncompletetarget", gameObject);
        badgeSettings.Add("onComplete", "HighscoreAnimComplete");
        iTween.MoveTo(highScoreBadge.gameObject, badgeSettings);

        Hashtable scoreSettings = new Hashtable();
        scoreSettings.Add("position", scoreTargetPosition);
        scoreSettings.Add("time", scoreTravelTime);
        scoreSettings.Add("delay", scoreDelay);
        scoreSettings.Add("easeType", scoreEaseType);
        scoreSettings.Add("ignoretimescale", false);
        scoreSettings.Add("isLocal", true);
        iTween.MoveTo(score.gameObject, scoreSettings);

        yield return null;
        
    }

    public void HighscoreAnimComplete()
    {
        // Must run before the particle coroutine starts, because CancelAnimation calls
        // StopAllCoroutines and would stop it too.
        CancelAnimation();

        if (completedSound != null)
        {
            completedSound.Play();
        }

        StartCoroutine(PlayParticlesWithDelay(particleDelay));
    }

    IEnumerator PlayParticlesWithDelay( float delay )
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        foreach (var particle in particles)
        {
            particle.Emit(1);
            particle.Play();
        }

        yield return null;
    }

    void CancelAnimation()
    {
        isAnimating = false;

        foreach (var pulse in pulses)
        {
            pulse.TriggerStart();
        }

        StopAllCoroutines();
    }

    /// <summary>
    /// Stops the slide's tweens and restores start positions on each new game. Pulses are restarted
    /// only if a slide was interrupted.
    /// </summary>
    void Reset()
    {
        // Stopping the move tweens first keeps them from pulling the objects away after the
        // positions are restored, and keeps the badge's completion callback from firing.
        iTween.Stop(highScoreBadge.gameObject, "move");
        iTween.Stop(score.gameObject, "move");
        highScoreBadge.gameObject.transform.localPosition = badgeStartPosition;
        score.gameObject.transform.localPosition = scoreStartPosition;

        foreach (var particle in particles)
        {
            particle.Stop();
        }

        if (isAnimating)
        {
            CancelAnimation();
        }
    }
    
    public void TransGameStartBegin()
    {
        foreach (var particle in particles)
        {
            particle.Stop();
        }
    }
}
