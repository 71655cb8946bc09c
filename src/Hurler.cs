/*
 * Configures a Hurler soldier with fixed stats, lowers its health when damaged, and sets
 * ImminentCollisionDetected when a soldier or obstacle enters its trigger ahead of it. Start
 * caches its rigidbody and child colliders.
 */
using UnityEngine;

public class Hurler : Soldier {

    private void Start() {
        RB = GetComponent<Rigidbody> ();
        Colliders = GetComponentsInChildren<Collider> ();
    }

    public override void Setup(Faction faction, bool waitingToBeDrafted, SoldierInfoButton infoButton = null) {
        // The stats below are assigned after base.Setup, so they replace any values the base call
        // sets.
        base.Setup (faction, waitingToBeDrafted, infoButton);
        Range = 40;
        MaxLoad = 4;
        CurrentLoad = 4;
        MaxHealth = 2;
        Health = 2;
    }

    public void TakeDamage(int damage) {
        // Health is not clamped, so large damage takes it below zero.
        Health -= damage;
    }

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.GetComponent<Soldier>() != null || other.gameObject.layer == LayerMask.NameToLayer ("Obstacles")) {
            Vector3 dirToOther = other.gameObject.transform.position - transform.position;
            // dirToOther is not normalized, so this dot is how far the other object lies along
            // forward: 3 units ahead gives 3, while level beside or behind gives 0 or less.
            float alignment = Vector3.Dot (dirToOther, transform.forward);
            // If we're moving towards something and we see it inside our little pointy collider, stop.
            if (alignment > 0.25f) {
                ImminentCollisionDetected = true;
            }
        }
    }

}
