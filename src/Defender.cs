using UnityEngine;

/// <summary>
/// Defender has 4 health against the Builder's 3, with the same range and load, and does not resize
/// its feelers.
/// </summary>
public class Defender : Soldier 
{
	public GameObject Shield;

	private void Start()
	{
		RB = GetComponent<Rigidbody>();
		Colliders = GetComponentsInChildren<Collider>();
	}

	public override void Setup(Faction faction, bool waitingToBeDrafted, SoldierInfoButton infoButton = null)
	{
		base.Setup(faction, waitingToBeDrafted, infoButton);

		Range = 40f;
		MaxLoad = 2;
		CurrentLoad = 2;
		MaxHealth = 4;
		Health = 4;
	}

	public void TakeDamage(int damage)
	{
		Health -= damage;
	}

	void OnTriggerEnter(Collider other)
	{
		// We're in a trigger, now check that it has a soldier or is an obstacle. If so, see if we are walking towards it and flag an imminent collision.
		if (other.gameObject.GetComponent<Soldier>() != null ||
			other.gameObject.layer == LayerMask.NameToLayer("Obstacles"))
		{
			Vector3 relative = other.gameObject.transform.position - transform.position;			// Difference from target to us
			float dot = Vector3.Dot (relative, transform.forward);
			
			// relative is not normalised, so this threshold is 0.25 world units ahead along
			// forward.
			if (dot > 0.25f)
			{
				ImminentCollisionDetected = true;
			}
		}
	}
}
