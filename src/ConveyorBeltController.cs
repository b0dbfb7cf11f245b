/*
 * Moves rigidbodies along a belt by setting their velocity while they touch it, and lets a
 * controller scale that push and the belt animation by one speed value. The controller records the
 * unscaled values once, then multiplies them by beltSpeed on each change.
 */
using UnityEngine;

public class ConveyorBelt : MonoBehaviour
{
    public Vector3 movementDirection;

    public void OnCollisionStay(Collision other) {
        // Overwrites the velocity on every physics step of contact rather than adding to it, so
        // the body moves at exactly movementDirection.
        other.rigidbody.velocity = movementDirection;
    }
}

public class ConveyorBeltController : MonoBehaviour
{
    [SerializeField]
    float speed;
    public float beltSpeed {
        get {
            return speed;
        }
        set {
            this.speed = value;
            UpdateSpeed();
        }
    }

    public ConveyorBelt belt;

    public AnimationSpeed conveyorAnim;

    Vector3 baseMovement;
    float baseAnimSpeed;
    
    public void Awake() {
        belt = gameObject.GetComponentInChildren<ConveyorBelt>();
        conveyorAnim = gameObject.GetComponentInChildren<AnimationSpeed>();
        
        if (belt != null) {
            // Captured before UpdateSpeed runs, so each update scales the original value: base
            // (1,0,0) at speed 2 gives (2,0,0) and never compounds.
            baseMovement = belt.movementDirection;
        }

        if (conveyorAnim != null) {
            baseAnimSpeed = conveyorAnim.speed;
        }

        // The speed set in the inspector applies from the start.
        UpdateSpeed();
    }

    public void UpdateSpeed() {
        if (belt != null) {
            belt.movementDirection = this.baseMovement * this.beltSpeed;
        }

        if (conveyorAnim != null) {
            conveyorAnim.speed = this.baseAnimSpeed * this.beltSpeed;
        }
    }
}
