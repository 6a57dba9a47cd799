/*
 * Pushes a player standing inside a trigger by accumulating a clamped force and handing it to the
 * player's ForceAreaHandler on every stay callback. The first Player-tagged collider with a
 * handler becomes the single target and starts the area's sound. Leaving the trigger passes a fade
 * speed to the handler and resets the accumulated speed. FixedUpdate tracks how far the area
 * itself moved, and the velocity-based option scales and filters the push by that motion.
 */
using UnityEngine;

public class ForceArea : MonoBehaviour {
    [SerializeField]
    private Vector2 force = Vector2.one;
    [SerializeField]
    private Vector2 limit = new Vector2(5, 5);
    [SerializeField]
    private bool turnOffGravity;
    [SerializeField]
    private float fadeSpeed = 1.0f;

    private Vector2 currentSpeed;
    private ForceAreaHandler target;

    [Header("Based On Velocity Settings:")]
    public bool isBasedOnVelocity;
    public IgnoreVelocityType ignoreVelocity;

    private Vector2 velocity;
    private Vector3 previousPosition;

    private void OnTriggerStay(Collider other) {
        if (this.target == null) {
            if (other.tag == "Player" && other.GetComponent<ForceAreaHandler>()) {
                this.target = other.GetComponent<ForceAreaHandler>();
                base.transform.Find("Sound").GetComponent<SoundController>().Play(false);
            }
        }

        if (this.target == null) return;

        // Multiplying by fixedDeltaTime and its reciprocal cancels out, so each call adds the full
        // force: with force (1,0) and limit (5,5), x reaches its cap after five calls.
        this.currentSpeed += this.force * Time.fixedDeltaTime * (1.0f / Time.fixedDeltaTime);

        this.currentSpeed.x = Mathf.Clamp(this.currentSpeed.x, -this.limit.x, this.limit.x);
        this.currentSpeed.y = Mathf.Clamp(this.currentSpeed.y, -this.limit.y, this.limit.y);

        if (this.isBasedOnVelocity) {
            // Scaling by the normalized movement makes the push follow the area's own motion; a
            // stationary area has a zero normal, so the push becomes zero.
            var n = this.velocity.normalized;
            this.currentSpeed.x *= n.x;
            this.currentSpeed.y *= n.y;

            // GreatherThanZero caps each component at zero, keeping only negative push;
            // LessThanZero keeps only positive push.
            if (this.ignoreVelocity == IgnoreVelocityType.GreatherThanZero) {
                this.currentSpeed.x = Mathf.Min(this.currentSpeed.x, 0);
                this.currentSpeed.y = Mathf.Min(this.currentSpeed.y, 0);
            }

            if (this.ignoreVelocity == IgnoreVelocityType.LessThanZero) {
                this.currentSpeed.x = Mathf.Max(this.currentSpeed.x, 0);
                this.currentSpeed.y = Mathf.Max(this.currentSpeed.y, 0);
            }
        }

        this.target.SetForce(this.currentSpeed);
        // The gravity state is sent on every stay call along with the force.
        this.target.SetGravityState(this.turnOffGravity);
    }

    private void FixedUpdate() {
        // This is displacement per physics step, not divided by time; only its direction is used.
        this.velocity = transform.position - this.previousPosition;
        this.previousPosition = transform.position;
    }

    private void OnTriggerExit(Collider other) {
        if (this.target == null) return;

        if (other.tag == "Player" && other.GetComponent<ForceAreaHandler>()) {
            this.target.Stop(this.fadeSpeed);
            this.target = null;
            this.currentSpeed = Vector2.zero;
        }
    }

    public enum IgnoreVelocityType {
        None, 
        GreatherThanZero,
        LessThanZero
    }
}
