// Stand-in for Unity's ParticleSystem, AudioSource and AudioClip: nothing is shown or heard; they keep their settings and record play/stop/emit.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] Color m_StartColor = Color.white;
        [SerializeField] float m_StartLifetime = 5f, m_StartSize = 1f, m_StartSpeed = 5f, m_StartDelay, m_EmissionRate = 10f, m_Duration = 5f, m_PlaybackSpeed = 1f;
        [SerializeField] bool m_EnableEmission = true, m_Loop = true, m_PlayOnAwake = true;
        [SerializeField] int m_MaxParticles = 1000;
        [SerializeField] bool m_IsPlaying, m_IsPaused;
        [SerializeField] int m_ParticleCount;
        [SerializeField] float m_Time;

        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
        public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
        public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
        public float startSpeed { get { return m_StartSpeed; } set { m_StartSpeed = value; } }
        public float startDelay { get { return m_StartDelay; } set { m_StartDelay = value; } }
        public float emissionRate { get { return m_EmissionRate; } set { m_EmissionRate = value; } }
        public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public float playbackSpeed { get { return m_PlaybackSpeed; } set { m_PlaybackSpeed = value; } }
        public int maxParticles { get { return m_MaxParticles; } set { m_MaxParticles = value; } }
        // Settable here (a stand-in extension) so a scene can give the system its length.
        public float duration { get { return m_Duration; } set { m_Duration = value; } }
        public float time { get { return m_Time; } set { m_Time = value; } }

        public bool isPlaying { get { return m_IsPlaying; } }
        public bool isPaused { get { return m_IsPaused; } }
        public bool isStopped { get { return !m_IsPlaying && !m_IsPaused; } }
        // Particles emitted since the last Clear (none ever die here), up to maxParticles.
        public int particleCount { get { return m_ParticleCount; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { m_IsPlaying = true; m_IsPaused = false; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { m_IsPlaying = false; m_IsPaused = false; }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { if (m_IsPlaying) { m_IsPlaying = false; m_IsPaused = true; } }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { m_ParticleCount = 0; }
        public void Emit(int count) { m_ParticleCount = Mathf.Clamp(m_ParticleCount + count, 0, m_MaxParticles); }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { return m_IsPlaying || m_ParticleCount > 0; }
    }

    public class AudioClip : Object
    {
        [SerializeField] float m_Length;
        [SerializeField] int m_Frequency = 44100, m_Channels = 1;

        // Settable here (a stand-in extension) so a scene can give its clips a length.
        public float length { get { return m_Length; } set { m_Length = value; } }
        public int frequency { get { return m_Frequency; } }
        public int channels { get { return m_Channels; } }
        public int samples { get { return (int)(m_Length * m_Frequency); } }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f, m_Pitch = 1f, m_Time;
        [SerializeField] bool m_Loop, m_Mute, m_PlayOnAwake = true, m_IsPlaying;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public float time { get { return m_Time; } set { m_Time = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        // True from Play until Stop or Pause: nothing plays, so nothing ends.
        public bool isPlaying { get { return m_IsPlaying; } }

        public void Play() { m_IsPlaying = true; m_Time = 0f; }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void Stop() { m_IsPlaying = false; m_Time = 0f; }
        public void Pause() { m_IsPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
