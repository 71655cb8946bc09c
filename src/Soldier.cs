/*
 * Drives one snowball-fighting soldier through a set of flags and animation parameters. Its
 * faction calls PriorityUpdate once per frame: it reads ground contact and enemy positions, sets
 * the Walking, Kneeling, Loading and Throwing flags, and passes them to the Animator. For an
 * upright soldier it also calls SetHeading, which picks a facing and walkPace, and FixedUpdate
 * turns these into horizontal velocity. A follower paces itself against the
 * CurrentFollowingDistance that the soldier ahead stored on its own last update. Setup must run
 * first, because PriorityUpdate does nothing until Ready is set.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A soldier of a faction's column. Faction calls PriorityUpdate every frame: a recruit waits until the
/// column's tail drafts it, joins once the tail is MarchingSpacing away, then walks the breadcrumbs of the
/// soldier ahead; the leader walks on along its heading, turned by Rotate. Throwing, loading and burial
/// come from animation events (ThrowSnowball, LoadSnowball, Bury).
/// </summary>
public class Soldier : MonoBehaviour
{
	public Faction CurrentFaction;
	public Faction EnemyFaction;
	public int Faction;

	public Rigidbody RB;
	public Collider[] Colliders;
	public Animator Animator;
	public GameObject Body;
	public Mesh[] BodyTypes;
	public GameObject Toque;
	public GameObject InHandSnowball;
	public GameObject Prefab_Snowball;
	public LayerMask GroundLayer;

	/// <summary>
	/// Enemies count as in reach within Range * 1.25, which is 50 with the default 40. Range also
	/// scales the throw speed.
	/// </summary>
	public float Range = 40;
	public int MaxLoad = 2;
	public int CurrentLoad = 2;
	public int MaxHealth = 1;
	public int Health = 1;
	/// <summary>
	/// Ranks gained so far, from 0 to 3. Promote raises it by one, and the Experience threshold is
	/// computed from it.
	/// </summary>
	public int CurrentLevel;
	public bool ReadyToLevel;
	public float MaxSpeed = 600;

	public bool Ready;
	public bool Idling;
	public bool Walking;
	public bool Moving;
	public bool Kneeling;
	public bool Loading;
	public bool Throwing;
	public bool Grounded;
	/// <summary>
	/// Stays 0 while alive and then grows by one per PriorityUpdate; any value above 0 makes Dead
	/// true.
	/// </summary>
	public int DieingCounter;
	public bool Overdrive;
	public bool Sprint;
	public bool ImminentCollisionDetected;

	public Feeler LeftFeeler;
	public Feeler RightFeeler;

	public bool WaitingToBeDrafted;
	public bool WaitingToJoinChain;
	public Soldier FollowingSoldier;
	/// <summary>
	/// Path length from here to the leader over the breadcrumbs. The soldier behind reads it to set
	/// its own pace.
	/// </summary>
	public float CurrentFollowingDistance;
	/// <summary>
	/// Breadcrumb objects to walk through in order, nearest first. SetHeading destroys and removes
	/// each one as it is reached.
	/// </summary>
	public List<GameObject> MarchingOrders;
	public int MarchingPosition;

	public SoldierInfoButton InfoButton;
	public List<Soldier> attackableEnemies;

	protected AudioSource AudioSourceShovel1;
	protected AudioSource AudioSourceShovel2;
	protected AudioSource AudioSourceLoading1;

	private float experience;
	/// <summary>
	/// Yaw in degrees that a leader keeps. It is set in Setup and changed only by Rotate.
	/// </summary>
	private float heading;
	/// <summary>
	/// Fraction of full speed, from 0 to 1, chosen by SetHeading and applied by AddWalkForce.
	/// </summary>
	private float walkPace;

	/// <summary>
	/// Each rank asks 50 experience more than the one before; rank 3 is the top.
	/// </summary>
	public float Experience
	{
		get { return experience; }
		set
		{
			experience = value;
			// Example: at CurrentLevel 1 the threshold is 50 * 2 = 100. This setter only ever
			// raises ReadyToLevel; Promote clears it.
			if (CurrentLevel < 3 && experience >= 50 * (CurrentLevel + 1))
			{
				ReadyToLevel = true;
			}
		}
	}

	public bool Dead
	{
		get { return Health <= 0 || DieingCounter > 0; }
	}

	public float MovementMultiplier
	{
		// Sprint and Overdrive together give 1.5 * 1.3 = 1.95 times normal speed.
		get { return (Sprint ? 1.5f : 1f) * (Overdrive ? 1.3f : 1f); }
	}

	protected void Awake()
	{
		RB = GetComponent<Rigidbody>();
		Colliders = GetComponentsInChildren<Collider>();
		Animator = GetComponent<Animator>();
		MarchingOrders = new List<GameObject>();
		attackableEnemies = new List<Soldier>();
		if (transform.Find("LeftFeeler") != null)
		{
			LeftFeeler = transform.Find("LeftFeeler").GetComponent<Feeler>();
			RightFeeler = transform.Find("RightFeeler").GetComponent<Feeler>();
		}
	}

	public virtual void Setup(Faction faction, bool waitingToBeDrafted, SoldierInfoButton infoButton = null)
	{
		SetFaction(faction);
		WaitingToBeDrafted = waitingToBeDrafted;
		heading = transform.eulerAngles.y;
		InfoButton = infoButton;
		if (InfoButton != null)
		{
			InfoButton.Setup(this);
		}
		// Set last, so PriorityUpdate ignores the soldier until its faction, heading and button
		// are in place.
		Ready = true;
	}

	public virtual void SetFaction(Faction faction)
	{
		CurrentFaction = faction;
		GameManager gameManager = FindObjectOfType<GameManager>();
		// The enemy is whichever of the GameManager's two factions this one is not.
		EnemyFaction = faction == gameManager.Faction1 ? gameManager.Faction2 : gameManager.Faction1;
		Faction = faction.FactionNumber;

		// Two body types; the toque comes with the second.
		SkinnedMeshRenderer bodyRenderer = Body.GetComponent<SkinnedMeshRenderer>();
		// Integer Random.Range excludes its upper bound, so bodyType is 0 or 1.
		int bodyType = Random.Range(0, 2);
		bodyRenderer.sharedMesh = BodyTypes[bodyType];
		Toque.SetActive(bodyType == 1);

		Color color = faction.FactionNumber == 1 ? Color.red : Color.blue;
		bodyRenderer.materials[0].color = color;
		Toque.GetComponent<MeshRenderer>().materials[0].color = color;

		// A side's own soldiers share a layer that does not collide with itself.
		MoveToLayer("Faction" + faction.FactionNumber);
	}

	public virtual void PriorityUpdate()
	{
		LeftFeeler.PriorityUpdate();
		RightFeeler.PriorityUpdate();

		// Drafted: stand until the soldier ahead has moved MarchingSpacing away.
		if (Ready && WaitingToJoinChain && FollowingSoldier != null)
		{
			// Kept current even while waiting, so the soldier behind always has a value to pace
			// against.
			CurrentFollowingDistance = CalculateTotalDistanceToFollowingSoldier();
			// Joining uses the straight-line gap, not the path length.
			if ((transform.position - FollowingSoldier.transform.position).magnitude > CurrentFaction.MarchingSpacing)
			{
				JoinChain();
			}
		}

		if (Ready && !WaitingToBeDrafted && !WaitingToJoinChain)
		{
			Walking = true;
			Grounded = IsGrounded();

			attackableEnemies = FindEnemiesInRange(1f);

			if (Grounded)
			{
				// Throwing starts only on the ground, with an enemy in reach and at least one
				// snowball loaded.
				Throwing = attackableEnemies.Count > 0 && CurrentLoad > 0;

				if (Moving)
				{
					Kneeling = false;
				}

				Animator.SetFloat("walkmultiplier", MovementMultiplier);
				// Caps speed at MaxSpeed * MovementMultiplier * fixedDeltaTime, for example 600 *
				// 1 * 0.02 = 12 with a 0.02 s step. This is the same top speed that AddWalkForce
				// sets.
				RB.velocity = Vector3.ClampMagnitude(RB.velocity, MaxSpeed * MovementMultiplier * Time.fixedDeltaTime);
			}

			// Dying overrides everything else; the death animation ends in Bury.
			if (Health <= 0)
			{
				Walking = Kneeling = Moving = Throwing = false;
				// Only the first dying frame picks one of the two death animations and changes the
				// layer; later frames just count.
				if (DieingCounter == 0)
				{
					Animator.SetInteger("dieing", Random.value > 0.5f ? 1 : 2);
					MoveToLayer("SpiritWorld");
				}
				DieingCounter++;
			}

			// A full load ends loading and clamps any excess; while loading continues, the soldier
			// cannot throw.
			if (Loading && CurrentLoad >= MaxLoad)
			{
				Loading = false;
				CurrentLoad = MaxLoad;
			}
			else if (Loading)
			{
				Throwing = false;
			}

			if (Loading)
			{
				Kneeling = true;
			}

			Animator.SetBool("idle", !(Walking || Kneeling));
			Animator.SetBool("walk", Walking && !Kneeling);
			Animator.SetBool("kneel", Kneeling);
			Animator.SetBool("loading", Loading);
			Animator.SetBool("throw", Throwing);
			// Kneeling or dying soldiers skip SetHeading, so Moving and walkPace keep their last
			// values.
			if (Walking && !Kneeling && DieingCounter == 0)
			{
				SetHeading();
			}
		}

		// Every fifth frame, the button is hidden while the soldier waits, and it is moved under
		// the faction's holder when shown again.
		if (InfoButton && Time.frameCount % 5 == 0)
		{
			if (WaitingToBeDrafted || WaitingToJoinChain)
			{
				InfoButton.gameObject.SetActive(false);
			}
			else if (!InfoButton.gameObject.activeSelf)
			{
				InfoButton.gameObject.SetActive(true);
				InfoButton.gameObject.transform.parent = CurrentFaction.SoldierInfoHolder.transform;
			}
			InfoButton.UpdateStats(this);
		}
	}

	/// <summary>
	/// Path length from here over the breadcrumbs to the leader; the gap to the soldier ahead is this
	/// minus its own.
	/// </summary>
	public float CalculateTotalDistanceToFollowingSoldier()
	{
		// Example: from (0,0,0) over breadcrumbs at (3,0,0) and (3,0,4) to a leader at (3,0,10),
		// the length is 3 + 4 + 6 = 13. Destroyed breadcrumbs are skipped.
		Soldier leader = CurrentFaction.Leader;
		if (leader == null || leader == this)
		{
			return 0;
		}
		float total = 0;
		Vector3 from = transform.position;
		foreach (GameObject breadcrumb in MarchingOrders)
		{
			if (breadcrumb != null)
			{
				total += (breadcrumb.transform.position - from).magnitude;
				from = breadcrumb.transform.position;
			}
		}
		return total + (leader.transform.position - from).magnitude;
	}

	public void DraftIntoChain(Soldier tail)
	{
		FollowingSoldier = tail;
		WaitingToBeDrafted = false;
		WaitingToJoinChain = true;
	}

	public void JoinChain()
	{
		WaitingToJoinChain = false;
	}

	public bool IsGrounded()
	{
		// Casts 1 unit down from half a unit above the position, so ground up to 0.5 below the
		// feet counts.
		RaycastHit[] hits = Physics.RaycastAll(transform.position + Vector3.up * 0.5f, -Vector3.up, 1, GroundLayer.value);
		return hits.Length > 0;
	}

	public List<Soldier> FindEnemiesInRange(float rangeModifier = 1f)
	{
		List<Soldier> enemies = new List<Soldier>();
		foreach (Soldier enemy in EnemyFaction.GetAllSoldiers(false))
		{
			// Dead and destroyed enemies are left out. The radius is Range * rangeModifier * 1.25.
			if (enemy != null && !enemy.Dead && (enemy.transform.position - transform.position).magnitude < Range * rangeModifier * 1.25f)
			{
				enemies.Add(enemy);
			}
		}
		return enemies;
	}

	/// <summary>
	/// The leader keeps the heading its orders gave it; a follower faces its next breadcrumb and paces
	/// itself to stay MarchingSpacing behind the soldier ahead (slower when closer, up to full speed when
	/// it lags).
	/// </summary>
	public void SetHeading()
	{
		float pace = 0.8f;
		if (this == CurrentFaction.Leader)
		{
			transform.rotation = Quaternion.Euler(0, heading, 0);
		}
		else if (FollowingSoldier != null)
		{
			// A breadcrumb within 1 unit horizontally counts as reached: the soldier takes its
			// rotation, and the breadcrumb is destroyed and removed. Null entries are removed too.
			while (MarchingOrders.Count > 0 && (MarchingOrders[0] == null || FlatDistance(MarchingOrders[0].transform.position) < 1f))
			{
				if (MarchingOrders[0] != null)
				{
					transform.rotation = MarchingOrders[0].transform.rotation;
					Destroy(MarchingOrders[0]);
				}
				MarchingOrders.RemoveAt(0);
			}
			if (MarchingOrders.Count > 0)
			{
				Vector3 direction = MarchingOrders[0].transform.position - transform.position;
				direction.y = 0;
				transform.rotation = Quaternion.LookRotation(direction);
			}

			// A dying soldier ahead no longer holds its place.
			Soldier ahead = FollowingSoldier;
			// Skips dying soldiers ahead until it reaches a living one or the head of the chain.
			while (ahead.Dead && ahead.FollowingSoldier != null)
			{
				ahead = ahead.FollowingSoldier;
			}
			CurrentFollowingDistance = CalculateTotalDistanceToFollowingSoldier();
			// Pace is 0.8 at exactly MarchingSpacing of path gap. Example with spacing 4: a gap of
			// 2 gives 0.4, and a gap of 6 gives 1.2, clamped to 1.
			pace = Mathf.Clamp01(0.8f * (CurrentFollowingDistance - ahead.CurrentFollowingDistance) / CurrentFaction.MarchingSpacing);
		}
		walkPace = Idling ? 0 : pace;
		// A pace of 0.05 or less counts as standing still.
		Moving = walkPace > 0.05f;
	}

	private float FlatDistance(Vector3 point)
	{
		Vector3 offset = point - transform.position;
		offset.y = 0;
		return offset.magnitude;
	}

	public void AddWalkForce()
	{
		Vector3 walk = transform.forward * MaxSpeed * MovementMultiplier * Time.fixedDeltaTime * walkPace;
		// Replaces the horizontal velocity outright and keeps the vertical part, so gravity still
		// acts.
		RB.velocity = new Vector3(walk.x, RB.velocity.y, walk.z);
	}

	protected void FixedUpdate()
	{
		if (Moving)
		{
			AddWalkForce();
		}
		else
		{
			RB.velocity = new Vector3(0, RB.velocity.y, 0);
		}
	}

	/// <summary>
	/// Turns the heading by directionChange degrees about the up axis (-90 left, 90 right, 0 none).
	/// </summary>
	public void Rotate(int directionChange)
	{
		// Restores the kept heading first, which undoes any turn made since, such as the LookAt in
		// ThrowSnowball.
		transform.rotation = Quaternion.Euler(0, heading, 0);
		if (directionChange != 0)
		{
			// An actual turn halts the soldier and clears the collision warning.
			RB.velocity = Vector3.zero;
			ImminentCollisionDetected = false;
		}
		transform.Rotate(Vector3.up, directionChange);
		heading = transform.eulerAngles.y;
	}

	public void Promote(int upgradeType)
	{
		if (upgradeType == 0)
		{
			MaxLoad++;
		}
		else if (upgradeType == 1)
		{
			MaxHealth++;
		}
		else if (upgradeType == 2)
		{
			Range *= 1.3f;
		}

		// The cost uses the level before the increment below: a level-1 soldier pays 50 and a
		// level-2 soldier pays 100.
		CurrentFaction.ResourcePoints -= CurrentLevel * 50;
		Health = MaxHealth;
		Experience = 0;
		ReadyToLevel = false;
		CurrentLevel++;
	}

	public void Heal(int amount)
	{
		if (!Dead)
		{
			// Health is capped at MaxHealth, and a dead soldier is not healed.
			Health = Mathf.Min(Health + amount, MaxHealth);
		}
	}

	public void TakeDamage(int damage)
	{
		// There is no floor, so Health can go below 0; Dead treats any value of 0 or less as dead.
		Health -= damage;
	}

	public virtual void Kill(bool deathByCollision)
	{
		// Only zeroes Health. The death animation and later burial follow from PriorityUpdate.
		Health = 0;
	}

	public virtual void Bury()
	{
		// PlayerPrefs keeps this count of buried non-player soldiers between sessions.
		if (!CurrentFaction.Player)
		{
			PlayerPrefs.SetInt("EnemySoldiersKilled", PlayerPrefs.GetInt("EnemySoldiersKilled", 0) + 1);
		}
		CurrentFaction.RemoveSoldier(this);
	}

	public virtual void DestroyYourself()
	{
		// Breadcrumbs are separate scene objects, so they are destroyed along with the soldier.
		foreach (GameObject breadcrumb in MarchingOrders)
		{
			if (breadcrumb != null)
			{
				Destroy(breadcrumb);
			}
		}
		Destroy(gameObject);
	}

	public virtual void MoveToLayer(string layerName)
	{
		foreach (Transform child in GetComponentsInChildren<Transform>(true))
		{
			child.gameObject.layer = LayerMask.NameToLayer(layerName);
		}
	}

	public void LoadSnowball()
	{
		if (CurrentLoad < MaxLoad)
		{
			CurrentLoad++;
		}
	}

	public virtual void ThrowSnowball()
	{
		// Searches again at the moment of release, with the wider radius Range * 1.33 * 1.25,
		// which is 66.5 for Range 40.
		attackableEnemies = FindEnemiesInRange(1.33f);

		if (attackableEnemies.Count > 0 && CurrentLoad > 0)
		{
			Experience++;
			CurrentLoad--;

			GameObject snowball = Instantiate(Prefab_Snowball);
			snowball.GetComponent<Snowball>().FactionNumber = CurrentFaction.FactionNumber;
			foreach (Transform part in snowball.GetComponentsInChildren<Transform>(true))
			{
				part.gameObject.layer = LayerMask.NameToLayer("Faction" + CurrentFaction.FactionNumber + "_Snowballs");
			}
			snowball.transform.position = InHandSnowball.transform.position;

			Soldier target = attackableEnemies[Random.Range(0, attackableEnemies.Count)];
			transform.LookAt(target.transform, Vector3.up);
			float distance = (target.transform.position - transform.position).magnitude;

			// Short throws go flat, medium ones 3 up, those beyond Range are lobbed 5 to 12 up.
			float lob = Random.Range(-1f, 4f);
			// With Range 40: beyond 40 the aim rises 5 to 12, beyond 10 it rises 3, and at 10 or
			// less it varies from -1 to 4.
			if (distance > Range)
			{
				lob = Random.Range(5f, 12f);
			}
			else if (distance > Range * 0.25f)
			{
				lob = 3;
			}
			Vector3 aim = target.transform.position + new Vector3(Random.Range(-1f, 1f), lob, Random.Range(-1f, 1f));
			// Leads a moving target by its velocity times twice the distance times the frame time.
			aim += target.GetComponent<Rigidbody>().velocity * distance * 2 * Time.deltaTime;

			// Divides by the distance to the target rather than by the length of the aim vector,
			// so lob height adds speed. With Range 40, a target 20 away aimed 3 up, ignoring the
			// sideways jitter, flies at about 40 * 20.2 / 20 ≈ 40.4 before the 0.75 to 1 factor.
			snowball.GetComponentInChildren<Rigidbody>().velocity = (aim - transform.position) / distance * Range * Random.Range(0.75f, 1f);
		}
		// Cleared even when nothing was thrown, so PriorityUpdate decides again whether to throw.
		Throwing = false;
	}

	protected void OnCollisionEnter(Collision other)
	{
		// Running into a soldier or an obstacle kills.
		if (other.gameObject.GetComponent<Soldier>() != null || other.gameObject.layer == LayerMask.NameToLayer("Obstacles"))
		{
			Kill(true);
		}
	}
}
