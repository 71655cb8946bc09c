using UnityEngine;

public class ChildCollider : MonoBehaviour
{
    // These are used to help detect collisions in the snowballs, which are split into three parts with colliders.
    // This pushes the OnCollisionEnter() call onto the Rigidbody's script.

    void OnCollisionEnter(Collision collision)
    {
        Debug.Log("collision!!!");
        // Forwards the hit to the object holding the Rigidbody, which may be a parent of this
        // part.
        GetComponent<Collider>().attachedRigidbody.SendMessage("OnCollisionEnter", collision);
    }
}
