using UnityEngine;

/// <summary>
/// Plays the object's animations at a speed.
/// </summary>
public class AnimationSpeed : MonoBehaviour
{
    [SerializeField]
    float _speed = 1f;

    public float speed {
        get {
            return _speed;
        }
        set {
            _speed = value;
            Apply();
        }
    }

    void Start()
    {
        Apply();
    }

    void Apply()
    {
        Animation anim = GetComponent<Animation>();
        if (anim != null) {
            foreach (AnimationState state in anim) {
                state.speed = _speed;
            }
        }
    }
}
