/*
 * Builder is a Soldier that waits to join a marching chain, then runs a per-tick state machine and
 * digs at buildings its side feelers detect. PriorityUpdate refreshes both feelers, sets the
 * Walking, Kneeling, Loading, Throwing and dying flags, and only then pushes them to the Animator,
 * so the flag steps must stay before the sync block. BuildOrDestroy reads the same feelers and
 * repairs same-faction forts and snowmen or damages other factions' ones.
 */
using UnityEngine;

public class Builder : Soldier 
{
	public GameObject Shovel;
	protected AudioSource AudioSourceShovel3;
	protected AudioSource AudioSourceShovel4;

	private void Start()
	{
		// Collects colliders on this object and all its children, not just the root.
		RB = GetComponent<Rigidbody>();
		Colliders = GetComponentsInChildren<Collider>();
	}

	public override void Setup(Faction faction, bool waitingToBeDrafted, SoldierInfoButton infoButton = null)
	{
		// Base setup runs first, and the builder's own range, load and health values are set after
		// it.
		base.Setup(faction, waitingToBeDrafted, infoButton);

		Range = 40f;
		MaxLoad = 2;
		CurrentLoad = 2;
		MaxHealth = 3;
		Health = 3;

		// Side sensors for labourers
		transform.Find("LeftFeeler").GetComponent<BoxCollider>().center = new Vector3(-1.25f, 4.5f, 4.75f);
		// With center z 4.75 and size z 10, each feeler spans z -0.25 to 9.75, reaching ahead of
		// the body and offset 1.25 to its side.
		transform.Find("LeftFeeler").GetComponent<BoxCollider>().size = new Vector3(5f, 10f, 10f);
		transform.Find("RightFeeler").GetComponent<BoxCollider>().center = new Vector3(1.25f, 4.5f, 4.75f);
		transform.Find("RightFeeler").GetComponent<BoxCollider>().size = new Vector3(5f, 10f, 10f);
	}

	public void TakeDamage(int damage)
	{
		Health -= damage;
	}

	public override void PriorityUpdate()
	{
		// Feelers refresh first so BuildingDetected reflects this tick before the checks below
		// read it.
		LeftFeeler.PriorityUpdate();
		RightFeeler.PriorityUpdate();

		#region  If trying to join the chain and had someone in front of it
		// A soldier has been created and is waiting for its place in the marching chain
		if (Ready && WaitingToJoinChain && FollowingSoldier != null)
		{
			// From the end of the chain, we walk up it to find the total distance away we are
			CurrentFollowingDistance = CalculateTotalDistanceToFollowingSoldier();
			
			// We need to keep distance marchingSpacing to our predecessor
			float followingDistanceNeeded = CurrentFaction.MarchingSpacing;
			
			// Once we are far enough away, join the chain
			if (WaitingToJoinChain)
			{
				// This is the straight-line gap to the predecessor, not the chain total stored
				// just above.
				if ((transform.position - FollowingSoldier.transform.position).magnitude > followingDistanceNeeded)
				{
					JoinChain();
				}
			}
		}
		#endregion
		
		#region If alive and in the game
		if (Ready && !WaitingToBeDrafted && !WaitingToJoinChain)
		{
			// Some default behaviours
			Walking = true;
			Grounded = IsGrounded();

			attackableEnemies = FindEnemiesInRange(1f);

			if (Grounded)
			{
				Animator.SetFloat("destroyright", 0f);
				Animator.SetFloat("destroyleft", 0f);

				// The right feeler wins when both detect, so only one destroy float is set per
				// tick. Throwing keeps its previous value in both destroy branches.
				if (RightFeeler.BuildingDetected)
				{
					Animator.SetFloat("destroyright", 1f);
				}
				else if (LeftFeeler.BuildingDetected)
				{
					Animator.SetFloat("destroyleft", 1f);
				}
				else if (attackableEnemies.Count > 0 && CurrentLoad > 0)
				{
					Throwing = true;
				}
				else
				{
					Throwing = false;
				}

				if (Moving)
				{
					Kneeling = false;
				}

				Animator.SetFloat("walkmultiplier", MovementMultiplier);
				// The speed cap scales with fixedDeltaTime. For example, MaxSpeed 100, multiplier
				// 0.5 and step 0.02 give a cap of 1.
				RB.velocity = Vector3.ClampMagnitude(RB.velocity, MaxSpeed * MovementMultiplier * Time.fixedDeltaTime);
			}

			// Dying, overrides all nonlethal behaviours
			if (Health <= 0)
			{
				Walking = Kneeling = Moving = Throwing = false;
				// The death animation (1 or 2, even odds) and the layer move happen once. After
				// that the counter keeps rising, which also blocks SetHeading below.
				if (DieingCounter == 0)
				{
					Animator.SetInteger("dieing", Random.value > 0.5f ? 1 : 2);
					MoveToLayer("SpiritWorld");
				}
				DieingCounter++;
			}

			// Loading
			if (Loading && CurrentLoad >= MaxLoad)
			{
				// A full load ends loading and clamps any overshoot back to MaxLoad.
				Loading = false;
				CurrentLoad = MaxLoad;
			}
			else if (Loading && CurrentLoad < MaxLoad)
			{
				Loading = true;
				// Loading cancels throwing, and the check below forces a kneel.
				Throwing = false;
			}

			if (Loading && !Kneeling)
			{
				Kneeling = true;
			}

			// Sync animator with any changes to state, update distance
			Animator.SetBool("idle", !(Walking || Kneeling));
			Animator.SetBool("walk", Walking && !Kneeling);
			Animator.SetBool("kneel", Kneeling);
			Animator.SetBool("loading", Loading);
			Animator.SetBool("throw", Throwing);
			if (Walking && !Kneeling && DieingCounter == 0)
			{
				SetHeading();
			}
		}
		#endregion

		// The info button refreshes only every fifth frame.
		if (InfoButton && Time.frameCount % 5 == 0)
		{
			if (WaitingToBeDrafted || WaitingToJoinChain)
			{
				InfoButton.gameObject.SetActive(false);
			}
			else if(!InfoButton.gameObject.active)
			{
				InfoButton.gameObject.SetActive(true);
				// The button is reparented under the holder found by name when it is first shown.
				InfoButton.gameObject.transform.parent = GameObject.Find("SoldierInfos_Holder").transform;
			}
			InfoButton.UpdateStats(this);
		}
	}

	void OnCollisionEnter(Collision other)
	{
		// Check if we're colliding with a soldier or an obstacle and kill us if so.
		if (other.gameObject.GetComponent<Soldier>() != null ||
			other.gameObject.layer == LayerMask.NameToLayer("Obstacles"))
		{
			// Any physical contact with a soldier or an obstacle kills this builder.
			Kill(true);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		// We're in a trigger, now check that it has a soldier or is an obstacle. If so, see if we are walking towards it and flag an imminent collision.
		if (other.gameObject.GetComponent<Soldier>() != null ||
			other.gameObject.layer == LayerMask.NameToLayer("Obstacles"))
		{
			Vector3 relative = other.gameObject.transform.position - transform.position;			// Difference from target to us
			// Relative is not normalised, so distance scales the dot. A soldier 2 units straight
			// ahead gives 2, while 1 unit at 80° gives about 0.17 and is not flagged.
			float dot = Vector3.Dot (relative, transform.forward);
			
			if (dot > 0.25f)
			{
				ImminentCollisionDetected = true;
			}
		}
	}

	public void BuildOrDestroy()
	{
		// Build up our fort or pillage it
		if (AudioSourceShovel1 == null)
		{
			// The four sources are looked up on the first call, keyed on Shovel1 being unset.
			AudioSourceShovel1 = transform.Find("ShovelAudioSources").Find("Shovel1").GetComponent<AudioSource>();
			AudioSourceShovel2 = transform.Find("ShovelAudioSources").Find("Shovel2").GetComponent<AudioSource>();
			AudioSourceShovel3 = transform.Find("ShovelAudioSources").Find("Shovel3").GetComponent<AudioSource>();
			AudioSourceShovel4 = transform.Find("ShovelAudioSources").Find("Shovel4").GetComponent<AudioSource>();
		}
		
		GameObject building = null;
		// Right is preferred over left, matching the animator choice in PriorityUpdate.
		if (RightFeeler.BuildingDetected)
		{
			building = RightFeeler.BuildingDetected;
		}
		else if (LeftFeeler.BuildingDetected)
		{
			building = LeftFeeler.BuildingDetected;
		}
		
		if (building != null)
		{
			// Four equal quarters of Random.value pick one of the four clips.
			float shovelSound = Random.value;

			if (shovelSound < 0.25f)
			{
				AudioSourceShovel1.Play();
			}
			else if (shovelSound < 0.5f)
			{
				AudioSourceShovel2.Play();
			}
			else if (shovelSound < 0.75f)
			{
				AudioSourceShovel3.Play();
			}
			else
			{
				AudioSourceShovel4.Play();
			}

			Snowfort fort = building.GetComponent<Snowfort>();
			Snowman man = building.GetComponent<Snowman>();
			if (fort != null)
			{
				Animator anim = building.GetComponent<Animator>();
				if (fort.AttachedSoldier.CurrentFaction == CurrentFaction)
				{
					// An own fort gains 12, capped at 100, so 95 becomes 100.
					fort.AttachedSoldier.FortHealth += 12f;
					if (fort.AttachedSoldier.FortHealth > 100f)
					{
						fort.AttachedSoldier.FortHealth = 100f;
					}
					// The build animation speeds up 10% per dig, capped at 2.
					anim.SetFloat("buildmodifier", anim.GetFloat("buildmodifier") * 1.1f);
					if (anim.GetFloat("buildmodifier") > 2f)
					{
						anim.SetFloat("buildmodifier", 2f);
					}
				}
				else
				{
					// An enemy fort loses 4 per dig, with no floor here.
					fort.AttachedSoldier.FortHealth -= 4f;
				}
			}
			else if (man != null)
			{
				Animator anim = building.GetComponent<Animator>();
				if (man.AttachedSoldier.CurrentFaction == CurrentFaction)
				{
					man.AttachedSoldier.SnowmanHealth += 12f;
					if (man.AttachedSoldier.SnowmanHealth > 100f)
					{
						man.AttachedSoldier.SnowmanHealth = 100f;
					}
					// Snowmen speed up 25% per dig, capped at 2.
					anim.SetFloat("buildmodifier", anim.GetFloat("buildmodifier") * 1.25f);
					if (anim.GetFloat("buildmodifier") > 2f)
					{
						anim.SetFloat("buildmodifier", 2f);
					}
				}
				else
				{
					man.AttachedSoldier.SnowmanHealth -= 4f;
				}
			}
		}
	}
}
