/*
 * A Soldier variant that lives inside a snowfort and is driven by a set of flags (Ready,
 * StandingOnly, BuilderLoaded, SnowfortBuilt) plus the fort animator's "build" and "built" bools.
 * Setup and SetFaction fix its stats and colours. PriorityUpdate then hides the soldier until a
 * builder is loaded, starts the build animation, and waits for BuildAnimationComplete, which is
 * reached through Snowfort.AnnounceIAmBuilt. Once the fort is built, the soldier is pinned in
 * place, picks enemies within range and throws one snowball per load through ThrowSnowball. Fort
 * damage feeds the animator and kills the soldier when FortHealth reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class SnowfortSoldier : Soldier
{
    public GameObject SnowfortWithSoldier;
    public GameObject SnowfortGO;
    public GameObject PlaceholderSnowfortGO;
    public Animator SnowfortAnimator;

    public GameObject ShovelGO;
    public MeshRenderer PlaceholderFlag;
    public MeshRenderer Flag;
    public float FortHealth = 100;

    public bool StandingOnly = false;
    public bool SnowfortBuilt = false;
    public bool BuilderLoaded = false;
    public bool SourceSoldierWasABuilder = false;

	// Use this for initialization
	void Start ()
	{
		// Caches the Rigidbody and every child collider; the shovel starts hidden.
		RB = GetComponent<Rigidbody>();
		Colliders = GetComponentsInChildren<Collider>();
		ShovelGO.SetActive(false);

	}

    public override void Setup(Faction faction, bool waitingToBeDrafted, SoldierInfoButton infoButton = null)
    {
        // Always passes false for waitingToBeDrafted, whatever the caller gave, then overrides the
        // base stats: range 40, a single snowball and a single health point.
        base.Setup(faction, false, infoButton);
        Range = 40;
        MaxLoad = 1;
        CurrentLoad = 1;
        MaxHealth = 1;
        Health = 1;

        // Passing true includes inactive children, so hidden placeholder blocks are recoloured as
        // well: faction 1 gets outline colour 0 and every other faction gets 1.
        cakeslice.Outline[] PlaceholderSnowblocks = PlaceholderSnowfortGO.GetComponentsInChildren<cakeslice.Outline>(true);
        foreach (cakeslice.Outline s in PlaceholderSnowblocks)
        {
            if (faction.FactionNumber == 1) { s.color = 0; } else { s.color = 1; }
        }


        // The fort's capsule collider stays off until the build starts in PriorityUpdate or
        // finishes in BuildAnimationComplete.
        SnowfortGO.GetComponent<CapsuleCollider>().enabled = false;
    }

    public override void SetFaction(Faction faction)
    {
        CurrentFaction = faction;
        GameManager gameManager = FindObjectOfType<GameManager>();
        // Any faction other than GameManager.Faction1 is given Faction1 as its enemy.
        if (faction == gameManager.Faction1)
        {
            EnemyFaction = gameManager.Faction2;
        }
        else { EnemyFaction = gameManager.Faction1; }
        this.Faction = faction.FactionNumber;

        SkinnedMeshRenderer bodyRenderer = Body.GetComponent<SkinnedMeshRenderer>();
        // Integer Random.Range excludes the upper bound, so each body mesh is chosen half the
        // time; the toque shows only with the second mesh.
        if (Random.Range(0, 2) == 0)
        {

            bodyRenderer.sharedMesh = BodyTypes[0];
            Toque.SetActive(false);
        }
        else
        {
            bodyRenderer.sharedMesh = BodyTypes[1];
            Toque.SetActive(true);
        }
        // Faction 1 is red; every other faction is blue, and only that branch tints the toque.
        if (faction.FactionNumber == 1)
        {
            bodyRenderer.materials[0].color = Color.red;
            Flag.materials[0].color = Color.red;
        }
        else
        {
            bodyRenderer.materials[0].color = Color.blue;
            Toque.GetComponent<MeshRenderer>().materials[0].color = Color.blue;

            Flag.materials[0].color = Color.blue;
        }

        // Resets the same stats Setup assigns, so calling SetFaction after Setup leaves them
        // unchanged.
        Range = 40;
        MaxLoad = 1;
        CurrentLoad = 1;
        MaxHealth = 1;
        Health = 1;

        if (CurrentFaction.FactionNumber == 2)
        {
            Flag.materials[0].color = Color.blue;
            PlaceholderFlag.materials[0].color = Color.blue;
        }
    }

    /// <summary>
    /// Marks the fort built and swaps the fort animator from "build" to "built", which keeps the
    /// first branch of PriorityUpdate from restarting the build. It also removes the placeholder
    /// and turns the fort collider on.
    /// </summary>
    public void BuildAnimationComplete()
    {
        Experience = 0;
        Body.GetComponent<SkinnedMeshRenderer>().enabled = true;
        Toque.GetComponent<MeshRenderer>().enabled = true;
        SnowfortBuilt = true;
        SnowfortAnimator.SetBool("build", false);
        SnowfortAnimator.SetBool("built", true);
        SnowfortGO.GetComponentInChildren<cakeslice.Outline>(true).enabled = false;
        Debug.Log("BuildAnimationComplete!!!");

        Destroy(PlaceholderSnowfortGO);
        Animator.SetBool("build", false);
        SnowfortGO.GetComponent<CapsuleCollider>().enabled = true;

        // A running total kept in PlayerPrefs, starting from 0 when the key is absent.
        PlayerPrefs.SetInt("BuildingsBuilt", PlayerPrefs.GetInt("BuildingsBuilt", 0) + 1);

        // Achievements are reported only for the player's faction; each report calls Reported with
        // its own result.
        if (CurrentFaction.Player)
        {
            UnityEngine.Social.ReportProgress("YOUR_ACHIEVEMENT_ID_1", 1.0, Reported);

            UnityEngine.Social.ReportProgress("YOUR_ACHIEVEMENT_ID_2", 1.0, Reported);

        }

    }

    public void Reported(bool success)
    {
        // On success the menu button turns solid black; in every case ClearMenuAfterReport runs 4
        // seconds later and sets it to half-transparent black, once per report.
        if (success)
        {
            // Update button state according to status success.
            GameObject.Find("Button_Menu").GetComponent<UnityEngine.UI.Image>().color = Color.black;

        }

        Invoke("ClearMenuAfterReport", 4);

    }

    public void ClearMenuAfterReport()
    {
        GameObject.Find("Button_Menu").GetComponent<UnityEngine.UI.Image>().color = new Color(0, 0, 0, .5f);
    }

	/// <summary>
	/// The four condition blocks below are independent and checked in order on every call, so
	/// several can run in the same frame.
	/// </summary>
	public override void PriorityUpdate()
	{
        // Starts the build once: it needs a loaded builder and neither fort bool set, and setting
        // "build" at the end of the block stops it from firing again.
        if (Ready == true && StandingOnly == false && BuilderLoaded == true && SnowfortAnimator.GetBool("built") == false && SnowfortAnimator.GetBool("build") == false)
        {
            SnowfortGO.transform.Find("TopLayer").gameObject.SetActive(true);
            SnowfortGO.transform.Find("BottomLayer").gameObject.SetActive(true);
            Body.GetComponent<SkinnedMeshRenderer>().enabled = true;
            Toque.GetComponent<MeshRenderer>().enabled = true;

            if (SourceSoldierWasABuilder == false)
            {
                // A fort raised by a soldier that was not a builder animates slower: the soldier
                // at 0.75 and the fort at 0.05.
                Animator.SetFloat("buildmodifier", .75f);
                SnowfortAnimator.SetFloat("buildmodifier", .05f);
            }
            MoveToLayer("Obstacles");
            SnowfortAnimator.SetBool("build", true);
            Animator.SetBool("build", true);
            SnowfortGO.transform.Find("TopLayer").gameObject.SetActive(false);
            SnowfortGO.transform.Find("BottomLayer").gameObject.SetActive(false);

            SnowfortGO.GetComponent<CapsuleCollider>().enabled = true;
        }
        // With no builder loaded and no fort built, the soldier is hidden and moved to the
        // SpiritWorld layer.
        if (Ready == true && StandingOnly == false && BuilderLoaded == false && SnowfortBuilt == false && SnowfortAnimator.GetBool("build") == false)
        {
            Body.GetComponent<SkinnedMeshRenderer>().enabled = false;
            Toque.GetComponent<MeshRenderer>().enabled = false;
            MoveToLayer("SpiritWorld");

        }

        // Because && binds tighter than ||, this block runs either when ready, loaded and unbuilt,
        // or whenever StandingOnly is true, whether or not the soldier is Ready.
        if (Ready == true && BuilderLoaded == true && SnowfortBuilt == false || StandingOnly == true)
        {

            if (FortHealth <= 0) { Health = 0; }
            if (Health <= 0)
            {
                Walking = Kneeling = Moving = Throwing = false;

                // The death animation (1 or 2, at random) is chosen only on the first dying frame;
                // after that the counter just grows by one each frame.
                if (DieingCounter == 0)
                {
                    Animator.SetInteger("dieing", Random.value > .5f ? 1 : 2);
                    MoveToLayer("SpiritWorld");
                }
                DieingCounter++;

            }
        }

        if (Ready == true && SnowfortBuilt == true)
        {
            if (StandingOnly == false)
            {
                // Maps fort damage into the animator: FortHealth 75 gives 0.25, and 0 gives 1.
                SnowfortAnimator.SetFloat("damagemodifier", 1f - (FortHealth / 100f));
            }

            // Pins the soldier every frame at local (0, 1.5, -1.25) relative to its parent.
            transform.localPosition = Vector3.zero + Vector3.forward * -1.25f;
            transform.localPosition = new Vector3(transform.localPosition.x, 1.5f, transform.localPosition.z);
            Walking = false;

            //Discover units in range:
            attackableEnemies = FindEnemiesInRange();


            // Throws only when an enemy is in range and a snowball is loaded; an empty load
            // switches to Loading.
            if (attackableEnemies.Count > 0 && CurrentLoad > 0)
            {
                Throwing = true;
            }
            else { Throwing = false; }

            // Load up if you're all out
            if (CurrentLoad == 0) { Loading = true; }

            // Avoid ugly slidy force shoving that knocks people over.
            RB.velocity = Vector3.zero;

            // Die if your fort is destroyed.
            if (FortHealth <= 0) { Health = 0; }
            if (Health <= 0)
            {
                Walking = Kneeling = Moving = Throwing = false;

                if (DieingCounter == 0)
                {
                    Animator.SetInteger("dieing", Random.value > .5f ? 1 : 2);
                    MoveToLayer("SpiritWorld");
                }
                DieingCounter++;

            }
            // Loading ends and the load is clamped once it reaches MaxLoad; until then throwing
            // stays suppressed.
            if (Loading == true && CurrentLoad >= MaxLoad)
            {
                Loading = false;
                CurrentLoad = MaxLoad;
            }
            else if (Loading == true && CurrentLoad < MaxLoad)
            {
                Loading = true;
                Throwing = false;
            }

            // Loading forces kneeling, and nothing in this block clears Kneeling again.
            if (Loading == true && Kneeling == false) { Kneeling = true; }


            //If no walking or kneeling, both animations should idle.
            Animator.SetBool("idle", !(Walking || Kneeling));
            Animator.SetBool("walk", (Walking == true && Kneeling == false));


            //Set animation starts
            Animator.SetBool("kneel", Kneeling);
            Animator.SetBool("loading", Loading);
            Animator.SetBool("throw", Throwing);


            // Group walking
            if (Walking == true && Kneeling == false && DieingCounter == 0) { SetHeading(); }
        }

        // Checked every fifth frame: the info button is hidden while no builder is loaded, and is
        // re-shown under SoldierInfos_Holder once one is.
        if (InfoButton && Time.frameCount % 5 == 0)
        {
            // Deal with info button changing state
            if (!BuilderLoaded) { InfoButton.gameObject.SetActive(false); }
            if (InfoButton.gameObject.active == false && BuilderLoaded)
            {
                InfoButton.gameObject.SetActive(true);

                InfoButton.gameObject.transform.parent = GameObject.Find("SoldierInfos_Holder").transform;
            }

            //Update the stats on each info button!
            InfoButton.UpdateStats(this);
        }

    }

    /// <summary>
    /// Relayers this object, every descendant of its parent (siblings included) and, if present,
    /// the whole fort hierarchy; it needs a non-null parent.
    /// </summary>
    public override void MoveToLayer(string layerName)
    {
        this.gameObject.layer = LayerMask.NameToLayer(layerName);

        Transform[] children = transform.parent.gameObject.GetComponentsInChildren<Transform>(true);

        foreach (Transform child in children)
        {
            child.gameObject.layer = LayerMask.NameToLayer(layerName);

        }
        children = this.gameObject.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in children)
        {
            child.gameObject.layer = LayerMask.NameToLayer(layerName);

        }

        if (SnowfortGO != null)
        {
            children = SnowfortGO.GetComponentsInChildren<Transform>(true);
            foreach (Transform child in children)
            {
                child.gameObject.layer = LayerMask.NameToLayer(layerName);
            }
        }
    }


    protected bool IsGrounded()
    {
        // Casts down from 0.5 above the pivot over a length of 1, so ground up to 0.5 below the
        // pivot counts; any hit returns true.
        RaycastHit[] hits = Physics.RaycastAll(new Vector3(transform.position.x,
                                                            transform.position.y + .5f,
                                                            transform.position.z),
                                                            -Vector3.up, 1, GroundLayer.value);


        if (hits.Length > 0)
        {
            return true;
        }
        else
        {
            return false;
        }


    }


    void FixedUpdate()
    {

    }


    /// <summary>
    /// An enemy counts if it is closer than Range × rangeModifier × 1.25. With Range 40 that is 50
    /// units by default and 66.5 at ThrowSnowball's 1.33. Null entries are skipped.
    /// </summary>
    public List<Soldier> FindEnemiesInRange(float rangeModifier = 1.0f)
    {
        List<Soldier> enemies = new List<Soldier>();

        List<Soldier> templist = EnemyFaction.GetAllSoldiers(false);

        foreach (Soldier s in templist)
        {
            if (s != null)
            {
                if ((s.transform.position - transform.position).magnitude < Range * rangeModifier * 1.25f)
                {
                    enemies.Add(s);
                }
            }
        }
        return enemies;
    }


    public void AddWalkForce()
    {
    }


    /// <summary>
    /// Rotates the directional facing of the soldier.
    /// </summary>
    /// <param name="directionChange">-1: right or clockwise, 1: left or counter clockwise, 0: none</param>
    public void Rotate(int directionChange)
    {
        // Any actual turn first cancels the current velocity; transform.Rotate takes degrees, so
        // each unit of directionChange turns by one degree.
        if (directionChange != 0)
        {
            RB.velocity = Vector3.zero;
        }
        transform.Rotate(Vector3.up, directionChange);
    }

    public void SetHeading()
    {

    }


    public override void DestroyYourself()
    {
        // The parent is destroyed after a 5-second delay while the placeholder goes immediately. A
        // real fort (not StandingOnly) also plays its destroy animation, moves to SpiritWorld and
        // is counted in PlayerPrefs.
        Destroy(transform.parent.gameObject, 5);
        base.DestroyYourself();
        Destroy(PlaceholderSnowfortGO);

        if (StandingOnly == false)
        {
            SnowfortAnimator.SetBool("destroy", true);

            SnowfortGO.layer = LayerMask.NameToLayer("SpiritWorld");

            Transform[] children = SnowfortGO.GetComponentsInChildren<Transform>(true);
            foreach (Transform child in children)
            {
                child.gameObject.layer = LayerMask.NameToLayer("SpiritWorld");

            }

            PlayerPrefs.SetInt("BuildingsDestroyed", PlayerPrefs.GetInt("BuildingsDestroyed", 0) + 1);

        }
    }

    void OnCollisionEnter(Collision other)
    {
        // Only a standing-only soldier reacts to collisions: any non-trigger hit from an object
        // carrying a Soldier kills it.
        if (StandingOnly == true)
        {
            if (!other.collider.isTrigger)
            {

                if (other.gameObject.GetComponent<Soldier>() != null)
                {
                    Kill(true);
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {

    }

    public void Promote(int upgradeType)
    {
        // Type 0 adds load, 1 adds health and 2 multiplies range by 1.3 (40 becomes 52); any other
        // value still charges and levels up.
        if (upgradeType == 0)
        {
            MaxLoad++;
        }
        if (upgradeType == 1)
        {
            MaxHealth++;
        }
        if (upgradeType == 2)
        {
            Range = Range * 1.3f;
        }

        // The cost uses the level before the increment, so going from level 1 to 2 costs 50
        // points.
        CurrentFaction.ResourcePoints -= CurrentLevel * 50;
        Health = MaxHealth;
        Experience = 0;
        ReadyToLevel = false;
        CurrentLevel++;
    }

    public override void ThrowSnowball()
    {
        // Re-queries enemies with the wider 1.33 range, so a throw can reach slightly past the
        // range that triggered Throwing.
        attackableEnemies = FindEnemiesInRange(1.33f);

        if (attackableEnemies.Count > 0)
        {
            Experience++;

            CurrentLoad--;

            // Set launch and eardrum protection:
            GameObject snowball = Instantiate(Prefab_Snowball);

            // The faction number lets Snowball.OnCollisionEnter skip damage to same-faction
            // soldiers, and the per-faction layer is applied to every child of the snowball.
            snowball.GetComponent<Snowball>().FactionNumber = CurrentFaction.FactionNumber;

            snowball.layer = LayerMask.NameToLayer("Faction" + CurrentFaction.FactionNumber + "_Snowballs");
            Transform[] snowballChildren = snowball.GetComponentsInChildren<Transform>(true);
            foreach (Transform child in snowballChildren)
            {
                child.gameObject.layer = LayerMask.NameToLayer("Faction" + CurrentFaction.FactionNumber + "_Snowballs");
            }

            snowball.transform.position = InHandSnowball.transform.position;

            Soldier target = attackableEnemies[Random.Range(0, attackableEnemies.Count)];

            transform.LookAt(target.transform, Vector3.up);

            if (target != null)
            {
                float enemyDistance = (target.gameObject.transform.position - transform.position).magnitude;

                // Longer shots have to be lobbed over people close to you - current thinking goes close = 0-1, medium = 2-5, long = 7-12
                float lob = UnityEngine.Random.Range(-1f, 4f);
                // With Range 40, targets beyond 40 get a high lob of 5–12 and those beyond 10 get
                // a fixed 3. Closer ones keep the random -1 to 4.
                if (enemyDistance > Range)
                {
                    lob = UnityEngine.Random.Range(5f, 12f);
                }
                else if (enemyDistance > Range * .25f)
                {
                    lob = 3;

                }

                // Adds up to ±1 of horizontal scatter around the target.
                Vector3 targetPosition = new Vector3(target.transform.position.x + UnityEngine.Random.Range(-1f, 1f),
                                                        target.transform.position.y + lob,
                                                        target.transform.position.z + UnityEngine.Random.Range(-1f, 1f));


                // Leads a moving target by its velocity × distance × 2 × deltaTime.
                targetPosition += (target.GetComponent<Rigidbody>().velocity) * enemyDistance * 2 * Time.deltaTime;


                Vector3 targetDir = targetPosition - transform.position;

                // Dividing by the flat distance rather than the length of targetDir makes a lobbed
                // shot slightly faster than Range × the random 0.75–1 factor.
                Vector3 nMag = targetDir / enemyDistance;

                snowball.GetComponentInChildren<Rigidbody>().velocity = nMag * Range * (UnityEngine.Random.Range(.75f, 1f));

            }
            else
            {

                snowball.GetComponentInChildren<Rigidbody>().velocity = (transform.forward) * Range * .75f;
            }

        }
        // Cleared after every attempt, including one that found no enemy and threw nothing.
        Throwing = false;
    }
}
