/*
 * Models a snowman structure that a loaded builder soldier constructs. Setup and SetFaction make
 * it a one-health, one-load unit on the SpiritWorld layer, with its three sphere meshes scaled to
 * zero. PriorityUpdate starts the build animations once Ready and BuilderLoaded are set.
 * BuildAnimationStarted and then BuildAnimationComplete move the snowman onto the Obstacles layer,
 * spawn a fresh soldier of SourceSoldierType, and size the spheres from SnowmanHealth. When
 * SnowmanHealth reaches zero, PriorityUpdate runs Kill once, which calls DestroyYourself to play
 * the destroy animation and remove the parent object after five seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SnowmanSoldier : Soldier {

	public GameObject SnowmanWithSoldier;
	public GameObject SnowmanGO;
	public MeshRenderer SnowmanToqueRenderer;
	public GameObject PlaceholderSnowmanGO;
	public Animator SnowmanAnimator;
	public int SourceSoldierType;
	public GameObject ShovelGO;
	/// <summary>
	/// Runs from 0 to 100 and is divided by 100 wherever it is used, so 50 scales the bottom sphere
	/// to 3.5 and sets damagemodifier to 0.5.
	/// </summary>
	public float SnowmanHealth = 100;
	public bool SnowmanBuilt = false;
	public bool BuilderLoaded = false;
	public bool SourceSoldierWasABuilder = false;

	private void Start() {
		RB = GetComponent<Rigidbody>();
		Colliders = GetComponentsInChildren<Collider>();

		ShovelGO.SetActive(false);

		// The spheres start invisible at zero scale; BuildAnimationComplete sizes them from
		// SnowmanHealth.
		SnowmanGO.transform.Find("Sphere Bottom").localScale = Vector3.zero;
		SnowmanGO.transform.Find("Sphere Middle").localScale = Vector3.zero;
		SnowmanGO.transform.Find("Sphere Top").localScale = Vector3.zero;


	}

	public override void Setup(Faction faction, bool waitingToBeDrafted, SoldierInfoButton infoButton = null) {

		// The waitingToBeDrafted argument is ignored, and the base class always gets false.
		base.Setup(faction, false, infoButton);

		Range = 50f;

		MaxLoad = 1;
		CurrentLoad = 1;

		// Health 1 passes PriorityUpdate's death check until something sets it to zero, for
		// example PriorityUpdate itself when SnowmanHealth reaches 0.
		MaxHealth = 1;
		Health = 1;

		cakeslice.Outline[] outlines = PlaceholderSnowmanGO.GetComponentsInChildren<cakeslice.Outline>(true);
		foreach (cakeslice.Outline outline in outlines) {
			// Faction 1 gets outline colour index 0, and every other faction gets index 1.
			if(faction.FactionNumber == 1) {
				outline.color = 0;
			}
			else {
				outline.color = 1;
			}
		}

		// The loop includes inactive children, so hidden parts of the snowman also leave the
		// default layer.
		SnowmanGO.layer = LayerMask.NameToLayer("SpiritWorld");
		Transform[] childrenTransforms = SnowmanGO.GetComponentsInChildren<Transform>(true);
		foreach (Transform childTransform in childrenTransforms) {
			childTransform.gameObject.layer = LayerMask.NameToLayer("SpiritWorld");
		}

		MoveToLayer("SpiritWorld");

		ShovelGO.SetActive(false);
		SnowmanGO.transform.Find("Sphere Bottom").localScale = Vector3.zero;
		SnowmanGO.transform.Find("Sphere Middle").localScale = Vector3.zero;
		SnowmanGO.transform.Find("Sphere Top").localScale = Vector3.zero;
	}

	public override void SetFaction(Faction faction) {

		CurrentFaction = faction;
		GameManager gameManager = FindObjectOfType<GameManager>();
		// The enemy is whichever GameManager faction this one is not; any faction other than
		// Faction1 is given Faction1 as its enemy.
		if(faction == gameManager.Faction1) {
			EnemyFaction = gameManager.Faction2;
		}
		else {
			EnemyFaction = gameManager.Faction1;
		}

		Faction = faction.FactionNumber;

		// Change the mesh
		SkinnedMeshRenderer meshRenderer = Body.GetComponent<SkinnedMeshRenderer>();

		// The integer Random.Range excludes its upper bound, so this yields 0 or 1: an even chance
		// of body 0 without a toque or body 1 with one.
		if (UnityEngine.Random.Range(0,2) == 0) {
			meshRenderer.sharedMesh = BodyTypes[0];
			Toque.SetActive(false);
		}
		else {
			meshRenderer.sharedMesh = BodyTypes[1];
			Toque.SetActive(true);
		}

		if (faction.FactionNumber == 1) {
			meshRenderer.materials[0].color = Color.red;
			SnowmanToqueRenderer.materials[0].color = Color.red;
		}
		else {
			meshRenderer.materials[0].color = Color.blue;
			Toque.GetComponent<MeshRenderer>().materials[0].color = Color.blue;
			SnowmanToqueRenderer.materials[0].color = Color.blue;
		}

		// These are the same stat values Setup sets, so calling either method in either order
		// leaves the same stats.
		Range = 50f;
		MaxLoad = 1;
		CurrentLoad = 1;

		MaxHealth = 1;
		Health = 1;
	}

	public void BuildAnimationStarted() {

		SnowmanGO.layer = LayerMask.NameToLayer("Obstacles");
		MoveToLayer("Obstacles");

		Animator.SetBool("buildstarted", true);

		// The source is found once and cached. BuildAnimationComplete stops it without a null
		// check, so this method must have run first.
		if (AudioSourceLoading1 == null) {
			AudioSourceLoading1 = transform.Find("LoadingAudioSources").Find("Loading1").GetComponent<AudioSource>();
		}
		AudioSourceLoading1.loop = true;
		AudioSourceLoading1.Play();
	}

	public void BuildAnimationComplete() {

		Experience = 0;
		SkinnedMeshRenderer[] shovelRenderers = ShovelGO.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer shovelRenderer in shovelRenderers) {
			shovelRenderer.enabled = false;
		}

		AudioSourceLoading1.loop = false;
		AudioSourceLoading1.Stop();

		// Once set, the hide branch in PriorityUpdate stops firing and the bottom sphere starts
		// being rescaled every 30 frames.
		SnowmanBuilt = true;

		SnowmanAnimator.SetBool("build", false);
		// With built set, PriorityUpdate's start-build branch cannot fire again.
		SnowmanAnimator.SetBool("built", true);

		SnowmanGO.GetComponentInChildren<cakeslice.Outline>(true).enabled = false;

		Debug.Log("BuildAnimationComplete!!!");

		Destroy(PlaceholderSnowmanGO);

		Animator.SetBool("build", false);

		// This recreates the builder as a separate soldier. If AddSoldier returns null, no values
		// are copied but the snowman still completes.
		Soldier newSoldier = CurrentFaction.AddSoldier(SourceSoldierType, true, true, true);

		if(newSoldier != null) {
			// Copy values
			if (Toque.gameObject.activeInHierarchy) {
				newSoldier.Body.GetComponent<SkinnedMeshRenderer>().sharedMesh = newSoldier.BodyTypes[1];
				newSoldier.Toque.gameObject.SetActive(true);
			}
			// The new soldier is offset 3 units back on x and z, so a snowman at (10,0,10) places
			// it at (7,0,10-3).
			newSoldier.transform.position = new Vector3(transform.position.x - 3, transform.position.y, transform.position.z - 3);
			newSoldier.transform.localScale = transform.localScale;
			newSoldier.transform.rotation = transform.rotation;
			newSoldier.MaxHealth = MaxHealth;
			newSoldier.Health = Health;
			newSoldier.MaxLoad = MaxLoad;
			newSoldier.CurrentLoad = CurrentLoad;
			newSoldier.CurrentLevel = CurrentLevel;
			// Experience was zeroed at the top of this method, so the new soldier always starts
			// with 0.
			newSoldier.Experience = Experience;
			newSoldier.Range = Range;
		}

		Body.GetComponent<SkinnedMeshRenderer>().enabled = false;
		Toque.GetComponent<MeshRenderer>().enabled = false;
		ShovelGO.transform.GetChild(0).gameObject.SetActive(false);
		ShovelGO.transform.GetChild(1).gameObject.SetActive(false);

		// This runs before the SnowmanGO loop, so Obstacles is the layer SnowmanGO's objects end
		// with even if they sit under this object.
		MoveToLayer("SpiritWorld");

		SnowmanGO.layer = LayerMask.NameToLayer("Obstacles");
		Transform[] childrenTransforms = SnowmanGO.GetComponentsInChildren<Transform>(true);
		foreach (Transform childTransform in childrenTransforms) {
			childTransform.gameObject.layer = LayerMask.NameToLayer("Obstacles");
		}

		// Each sphere gets its base size times SnowmanHealth/100: at 100 the sizes are 7, 6 and 4,
		// and at 50 they are 3.5, 3 and 2.
		SnowmanGO.transform.Find("Sphere Bottom").localScale = new Vector3(7 * (SnowmanHealth / 100), 7 * (SnowmanHealth / 100), 7 * (SnowmanHealth / 100));
		SnowmanGO.transform.Find("Sphere Middle").localScale = new Vector3(6 * (SnowmanHealth / 100), 6 * (SnowmanHealth / 100), 6 * (SnowmanHealth / 100));
		SnowmanGO.transform.Find("Sphere Top").localScale = new Vector3(4 * (SnowmanHealth / 100), 4 * (SnowmanHealth / 100), 4 * (SnowmanHealth / 100));

		// Report Achievements
		PlayerPrefs.SetInt("BuildingsBuilt", PlayerPrefs.GetInt("BuildingsBuilt", 0) + 1);
		// The counter above grows for every faction, but progress is reported only for the
		// player's faction.
		if (CurrentFaction.Player) {
			Social.ReportProgress("YOUR_ACHIEVEMENT_ID_1", 1.0, Reported);
			Social.ReportProgress("YOUR_ACHIEVEMENT_ID_2", 1.0, Reported);
		}

	}

	/// <summary>
	/// A successful report turns Button_Menu solid black. Either way, it returns to
	/// half-transparent black after 4 seconds.
	/// </summary>
	public void Reported(bool success) {
		if(success) {
			GameObject.Find("Button_Menu").GetComponent<UnityEngine.UI.Image>().color = Color.black;
		}
		Invoke("ClearMenuAfterReport", 4);
	}

	public void ClearMenuAfterReport() {
		GameObject.Find("Button_Menu").GetComponent<UnityEngine.UI.Image>().color = new Color(0, 0, 0, 0.5f);
	}

	public override void PriorityUpdate() {

		// Animate if it is not built
		if (Ready && BuilderLoaded && !SnowmanAnimator.GetBool("built") && !SnowmanAnimator.GetBool("build")) {

			// Because the condition needs both build and built to be false, setting build here
			// makes this branch run only once.
			Body.GetComponent<SkinnedMeshRenderer>().enabled = true;
			Toque.GetComponent<MeshRenderer>().enabled = true;

			// A source soldier that was not a builder builds more slowly (0.5 and 0.2) and shows
			// the shovel.
			if (!SourceSoldierWasABuilder) {
				Animator.SetFloat("buildmodifier", 0.5f);
				SnowmanAnimator.SetFloat("buildmodifier", 0.2f);
				ShovelGO.SetActive(true);
			}

			SnowmanAnimator.SetBool("build", true);
			Animator.SetBool("build", true);
		}

		// Hide it if no one is loaded into it
		if (Ready && !BuilderLoaded && !SnowmanBuilt && !SnowmanAnimator.GetBool("build")) {
			// Until a builder is loaded, the builder body, toque and shovel stay hidden.
			Body.GetComponent<SkinnedMeshRenderer>().enabled = false;
			Toque.GetComponent<MeshRenderer>().enabled = false;
			ShovelGO.SetActive(false);
		}

		// The value rises from 0 at full health to 1 at none, so SnowmanHealth 70 gives 0.3.
		SnowmanAnimator.SetFloat("damagemodifier", 1 - (SnowmanHealth / 100));

		if (SnowmanHealth <= 0) {
			Health = 0;
		}

		// Die
		if (Health <= 0) {
			// DieingCounter limits Kill to the first update at zero health; later updates only
			// increase the counter.
			if (DieingCounter == 0) {
				MoveToLayer("SpiritWorld");
				Kill(false);
			}
			DieingCounter++;
		}

		// Update health every 30 frames
		if (Time.frameCount % 30 == 0 && SnowmanBuilt) {
			// This runs on frames 30, 60, 90 and so on, and only the bottom sphere is rescaled;
			// the middle and top keep the size set at completion.
			SnowmanGO.transform.Find("Sphere Bottom").localScale = new Vector3(7 * (SnowmanHealth / 100), 7 * (SnowmanHealth / 100), 7 * (SnowmanHealth / 100));
		}

	}

	public override void MoveToLayer(string layerName) {
		this.gameObject.layer = LayerMask.NameToLayer(layerName);
		Transform[] childrenTransforms = this.gameObject.GetComponentsInChildren<Transform>(true);
		foreach(Transform childTransform in childrenTransforms) {
			childTransform.gameObject.layer = LayerMask.NameToLayer(layerName);
		}
	}

	protected bool IsGrounded() {
		// The ray starts 0.5 above the position and is 1 long, so ground up to 0.5 below counts as
		// grounded.
		RaycastHit[] hits = Physics.RaycastAll(new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), -Vector3.up, 1, GroundLayer.value);
		return hits.Length > 0;
	}

	void FixedUpdate() {
	}

	public List<Soldier> FindEnemiesInRange(float rangeModifier = 1f) {

		List<Soldier> soldiersInRange = new List<Soldier>();

		foreach (Soldier enemySoldier in EnemyFaction.GetAllSoldiers(false)) {

			if (enemySoldier == null) {
				continue;
			}

			// The cutoff is Range × rangeModifier × 1.25. With Range 50 and ThrowSnowball's 1.33,
			// that is 83.125.
			if ((enemySoldier.transform.position - transform.position).magnitude < (Range * rangeModifier * 1.25f)) {
				soldiersInRange.Add(enemySoldier);
			}
		}

		return soldiersInRange;
	}

	public void AddWalkForce() {
	}

	public void Rotate(int directionChange) {

		if (directionChange != 0) {
			// Any non-zero turn clears velocity first; the angle is in degrees about the local up
			// axis.
			RB.velocity = Vector3.zero;
		}

		transform.Rotate(Vector3.up, directionChange);
	}

	public void SetHeading() {

	}

	public override void DestroyYourself() {

		Destroy(PlaceholderSnowmanGO);

		SnowmanAnimator.SetBool("destroy", true);
		SnowmanAnimator.SetBool("build", false);

		// One of two death animations is picked, 1 or 2, with about even odds.
		Animator.SetInteger("dieing", (UnityEngine.Random.value > 0.5 ? 1 : 2));
		Animator.SetBool("build", false);

		SnowmanGO.layer = LayerMask.NameToLayer("SpiritWorld");
		Transform[] childrenTransforms = SnowmanGO.GetComponentsInChildren<Transform>(true);
		foreach (Transform childTransform in childrenTransforms) {
			childTransform.gameObject.layer = LayerMask.NameToLayer("SpiritWorld");
		}

		// The parent object is removed, so this component must sit under a parent.
		Destroy(transform.parent.gameObject, 5f);
	}

	void OnCollisionEnter(Collision other) {

	}

	void OnTriggerEnter(Collider other) {
	}

	//****************************************
	// General Functions
	//****************************************

	public void Promote(int upgradeType) {

		// Increase current function
		if (upgradeType == 0) {
			// An upgradeType other than 0, 1 or 2 changes no stat but still charges resources and
			// raises the level.
			MaxLoad++;
		}
		else if (upgradeType == 1) {
			MaxHealth++;
		}
		else if (upgradeType == 2) {
			Range *= 1.3f;
		}

		// Remove Requirements
		CurrentFaction.ResourcePoints -= CurrentLevel * 50;

		// Reset stuff
		Health = MaxHealth;
		Experience = 0;
		ReadyToLevel = false;
		// The cost was taken at the old level, so promoting from level 2 spends 100 points and
		// leaves level 3.
		CurrentLevel += 1;
	}

	public override void Kill(bool deathByCollision) {

		// The deathByCollision argument is unused; every kill counts toward BuildingsDestroyed.
		MoveToLayer("SpiritWorld");

		SnowmanAnimator.SetBool("build", false);
		SnowmanAnimator.SetBool("destroy", true);

		DestroyYourself();

		// Report Achievements
		PlayerPrefs.SetInt("BuildingsDestroyed", PlayerPrefs.GetInt("BuildingsDestroyed", 0) + 1);
	}

	public override void Bury() {
		MoveToLayer("SpiritWorld");
		CurrentFaction.RemoveSoldier(this);
	}



	public override void ThrowSnowball() {

		attackableEnemies = FindEnemiesInRange(1.33f);

		// find new targets
		if (attackableEnemies.Count > 0) {

			Experience += 1f;
			CurrentLoad--;

			// Instantiate Ball
			GameObject snowball = Instantiate(Prefab_Snowball);
			snowball.GetComponent<Snowball>().FactionNumber = CurrentFaction.FactionNumber;
			// The layer name comes from the faction number, so faction 2 throws on layer
			// "Faction2_Snowballs".
			snowball.layer = LayerMask.NameToLayer("Faction" + CurrentFaction.FactionNumber + "_Snowballs");
			Transform[] childrenTransforms = snowball.GetComponentsInChildren<Transform>(true);
			foreach (Transform childTransform in childrenTransforms) {
				childTransform.gameObject.layer = LayerMask.NameToLayer("Faction" + CurrentFaction.FactionNumber + "_Snowballs");
			}

			snowball.transform.position = InHandSnowball.transform.position;

			// Pick a random target
			Soldier targetSoldier = attackableEnemies[UnityEngine.Random.Range(0, attackableEnemies.Count)];
			
			// Look at it first
			transform.LookAt(targetSoldier.transform, Vector3.up);

			// Only move snowballs if we found a target
			if (targetSoldier != null) {

				// Throw the snowball some amount above, to mix it up (targeting the top of the head, I guess?)
				float targetDistance = (targetSoldier.gameObject.transform.position - transform.position).magnitude;

				// With Range 50: a target at 60 is aimed 5–12 above, one at 20 is aimed 3 above,
				// and one at 10 gets a random −1 to 4.
				float targetOffsetValue = UnityEngine.Random.Range(-1f, 4f);

				if (targetDistance > Range) {
					targetOffsetValue = UnityEngine.Random.Range(5f, 12f);
				}
				else if (targetDistance > Range * 0.25f) {
					targetOffsetValue = 3;
				}

				// A horizontal jitter of ±1 on x and z spreads out the throws.
				Vector3 targetVector = new Vector3(targetSoldier.transform.position.x + UnityEngine.Random.Range(-1f, 1f), targetSoldier.transform.position.y + targetOffsetValue, targetSoldier.transform.position.z + UnityEngine.Random.Range(-1f, 1f));

				// Adjust for some amount of velocity offset
				targetVector = targetVector + targetSoldier.GetComponent<Rigidbody>().velocity * targetDistance * 2 * Time.deltaTime;

				// Normalized velocity
				Vector3 diff = targetVector - this.transform.position;
				// The division uses the distance to the target's position rather than to the
				// adjusted point, so n's length is near 1 but not exact. The launch speed is Range
				// × 0.75–1.
				Vector3 n = diff / targetDistance;

				// It will lose energy and fall a bit short normally
				snowball.GetComponentInChildren<Rigidbody>().velocity = n * Range * UnityEngine.Random.Range(0.75f, 1);
			}
			else {
				snowball.GetComponentInChildren<Rigidbody>().velocity = transform.forward * Range * .75f;
			}
		}

		// Throwing is cleared whether or not a snowball was thrown.
		Throwing = false;

	}

}
