using UnityEngine;

public class Spin : MonoBehaviour {

    [Tooltip("Spin: Yes or No")]
    public bool spin;
    [Tooltip("Spin the parent object instead of the object this script is attached to")]
    public bool spinParent;
    public float speed = 10.0f;
    [HideInInspector]
    public bool clockwise = true;
    // makes the change of direction smooth
    [HideInInspector]
    public float direction = 1;
    [HideInInspector]
    public float directionChangeSpeed = 2;

    void Update() {
        // the main code that allows the object to 'smoothly' change direction
        if (direction < 1) {
            // With the default directionChangeSpeed of 2, direction rises by 1 per second, so
            // going from -1 back to 1 takes 2 seconds.
            direction += Time.deltaTime / (directionChangeSpeed / 2);
        }
        /*
		if the spin variable is true then the chosen object will spin
		if the clockwise variable is true then the object will spin in
		a clockwise derection. Otherwise it will spin counter clockwise
		*/
        if (spin) {
            if (clockwise) {        // clockwise is initially true and direction can be changed
                // spinParent needs the object to have a parent transform. Without one, this line
                // throws.
                if (spinParent) {
                    transform.parent.Rotate(Vector3.up, speed * direction * Time.deltaTime);
                } else {
                    transform.Rotate(Vector3.up, speed * direction * Time.deltaTime);
                }
            } else {        // clockwise is initially false and direction can be changed
                if (spinParent) {
                    transform.parent.Rotate(-Vector3.up, speed * direction * Time.deltaTime);
                } else {
                    transform.Rotate(-Vector3.up, speed * direction * Time.deltaTime);
                }
            }
        }
    }
}
