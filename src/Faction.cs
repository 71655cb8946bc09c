/*
 * Runs one side's units and resources each frame. It keeps a marching chain headed by a leader,
 * soldiers waiting to be drafted into that chain, and snowforts and snowmen that take in the
 * chain's tail soldier. Update purges destroyed soldiers, runs the timed sprint and overdrive
 * effects, adds income, refills the ready meters and handles the hold-position meter. Every second
 * frame it drafts soldiers and lets structures take in the tail. For a non-player side it then
 * runs AIUpdate, which steers with SetMarchingOrder: that call turns the leader and drops
 * breadcrumbs the followers walk along. Setup must run first (it sets Ready), and the enemy
 * faction and area corners must be assigned, because the chain, capture and placement code reads
 * them every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Faction : MonoBehaviour
{
    /// <summary>
    /// Chooses the player rules: the lower income formula, info buttons, the score text and the
    /// trumpet sound. When false and Ready is set, Update hands control to AIUpdate each frame.
    /// </summary>
    public bool Player;
    public GameObject Prefab_Hurler;
    public GameObject Prefab_Defender;
    public GameObject Prefab_Builder;
    public GameObject Prefab_SnowfortWithSoldier;
    public GameObject Prefab_SnowmanWithSoldier;
    public GameObject Prefab_PlacingSnowfort;
    public GameObject Prefab_PlacingSnowman;
    public GameObject Prefab_Medic;
    public GameObject Prefab_Breadcrumb;
    public int FactionNumber;

    /// <summary>
    /// Head of the marching chain. AddLeader also adds it to MarchingSoldiers through
    /// AddSoldierToChain. While it is null, Update skips the hold, drafting and capture logic and
    /// waits to respawn it.
    /// </summary>
    public Soldier Leader;
    /// <summary>
    /// Ordered chain. The last element is the tail: drafted soldiers join behind it, nearby
    /// snowforts and snowmen take it in, and the enemy tail captures empty structures. Each new
    /// member follows the element before it.
    /// </summary>
    public List<Soldier> MarchingSoldiers;
    /// <summary>
    /// Soldiers spawned with waitingToBeDrafted. Update moves one at a time into the chain when the
    /// tail passes close enough.
    /// </summary>
    public List<Soldier> DraftedSoldiers;
    public List<Soldier> SnowfortSoldiers;
    public List<Soldier> SnowmanSoldiers;

    public List<Soldier> AllSoldiers
    {
        get
        {
            List<Soldier> returnValue = new List<Soldier>();
            returnValue.AddRange(MarchingSoldiers);
            returnValue.AddRange(DraftedSoldiers);
            returnValue.AddRange(SnowfortSoldiers);
            returnValue.AddRange(SnowmanSoldiers);

            return returnValue;
        }
    }

    /// <summary>
    /// Same as AllSoldiers but without snowmen. AddSoldier checks this count against MaxSoldiers,
    /// so snowmen never use up the unit cap.
    /// </summary>
    public List<Soldier> AllInPlaySoldiers
    {
        get
        {
            List<Soldier> returnValue = new List<Soldier>();
            returnValue.AddRange(MarchingSoldiers);
            returnValue.AddRange(DraftedSoldiers);
            returnValue.AddRange(SnowfortSoldiers);

            return returnValue;
        }
    }

    /// <summary>
    /// Counts forts that are both built and occupied. UnbuiltSnowfortCount counts exactly the rest
    /// of the same list, since its test is the negation of this one.
    /// </summary>
    public int AllBuiltSnowfortCount
    {
        get
        {
            int returnValue = 0;
            foreach(SnowfortSoldier ss in SnowfortSoldiers)
            {
                if(ss.SnowfortBuilt && ss.BuilderLoaded)
                {
                    ++returnValue;
                }
            }
            return returnValue;
        }
    }

    public int AllBuiltSnowmenCount
    {
        get
        {
            int returnValue = 0;
            foreach (SnowmanSoldier ss in SnowmanSoldiers)
            {
                if (ss.SnowmanBuilt)
                {
                    ++returnValue;
                }
            }
            return returnValue;
        }
    }
    
    /// <summary>
    /// Starts at 5 and adds one per built fort or snowman, clamped to 5..15. For example, 3 built
    /// forts and 2 built snowmen give 10, and 12 built structures give 17, which is clamped to 15.
    /// </summary>
    public int MaxSoldiers
    {
        get
        {
            float initialValue = 5;
            foreach (SnowfortSoldier ss in SnowfortSoldiers)
            {
                if (ss.SnowfortBuilt)
                {
                    initialValue += 1;
                }
            }
            foreach (SnowmanSoldier ss in SnowmanSoldiers)
            {
                if (ss.SnowmanBuilt)
                {
                    initialValue += 1;
                }
            }
            return Mathf.CeilToInt(Mathf.Clamp(initialValue, 5, 15));
        }
    }

    public int UnbuiltSnowfortCount()
    {
        int returnValue = 0;
        foreach (SnowfortSoldier ss in SnowfortSoldiers)
        {
            if(!ss.BuilderLoaded || !ss.SnowfortBuilt)
            {
                ++returnValue;
            }
        }
        return returnValue;
    }

    /// <summary>
    /// Counts a snowman as unbuilt when it is either unoccupied or not built. The AI stops placing
    /// new structures while this count plus the fort count reaches 2.
    /// </summary>
    public int UnbuiltSnowmanCount()
    {
        int returnValue = 0;
        foreach (SnowmanSoldier ss in SnowmanSoldiers)
        {
            if (!ss.BuilderLoaded || !ss.SnowmanBuilt)
            {
                ++returnValue;
            }
        }
        return returnValue;
    }

    public List<SnowmanSoldier> GetEmptySnowmen()
    {
        List<SnowmanSoldier> returnValue = new List<SnowmanSoldier>();
        foreach (SnowmanSoldier ss in SnowmanSoldiers)
        {
            if (!ss.BuilderLoaded)
            {
                returnValue.Add(ss);
            }
        }
        return returnValue;
    }

    /// <summary>
    /// Returns forts with no builder loaded, whether built or not.
    /// AIUpdate_HandleTargetMarchingOrders steers toward the first entry, so list order decides
    /// which empty fort is chosen.
    /// </summary>
    public List<SnowfortSoldier> GetEmptySnowforts()
    {
        List<SnowfortSoldier> returnValue = new List<SnowfortSoldier>();
        foreach (SnowfortSoldier ss in SnowfortSoldiers)
        {
            if (!ss.BuilderLoaded)
            {
                returnValue.Add(ss);
            }
        }
        return returnValue;
    }

    /// <summary>
    /// Leader spawn point. The sign of its x also decides which way AddSoldier turns each new
    /// soldier.
    /// </summary>
    public Vector3 HomeLocation = Vector3.zero;
    /// <summary>
    /// Base distance for the proximity tests in Update: half for drafting, a third for snowforts,
    /// three quarters for snowmen and the full value for enemy captures. With 5 these come to 2.5,
    /// 1.65, 3.75 and 5.
    /// </summary>
    public float MarchingSpacing = 5.0f;
    public float ResourcePoints;
    public float ResourcePointRate = 1.0f;
    /// <summary>
    /// Time the AI began a hold, or 0 when none is running; AIUpdate_HandleHoldPosition clears it
    /// once the leader's load is full.
    /// </summary>
    public float AIHoldPositionStart;

    public float lastAIHoldPosition;

    /// <summary>
    /// While holding, Update recomputes HoldPositionMeter from this start value and
    /// HoldPositionStartTime, at 20 per second. A start time of 0 means no hold is active.
    /// </summary>
    public float HoldPositionMeterStart;
    public float HoldPositionMeter;
    public float HoldPositionStartTime;
    /// <summary>
    /// Set when the meter runs out. It blocks HoldPositionCommand until the meter has refilled to
    /// exactly 100.
    /// </summary>
    public bool HoldPositionMeterDepleted;

    /// <summary>
    /// Each meter refills toward 100 in Update. AddSoldier empties the matching unit meter, and the
    /// AI spawns units only when all three unit meters read 100 or more.
    /// </summary>
    public float HurlerReadyMeter;
    public float DefenderReadyMeter;
    public float BuilderReadyMeter;
    public float MedicReadyMeter;
    public float SprintReadyMeter;
    public float OverdriveReadyMeter;
    /// <summary>
    /// A non-zero value means the effect is running. Update turns it off after 8 seconds for sprint
    /// and 10 for overdrive, then sets the value back to 0.
    /// </summary>
    public float SprintStartTime;
    public float OverdriveStartTime;
    public float AILastSoldierSpawnTime;
    public float AILastArbitraryTargetTime;
    /// <summary>
    /// Counts frames since the last accepted marching order. Above 15, Update issues a
    /// straight-ahead order so the followers keep getting fresh breadcrumbs.
    /// </summary>
    public int FramesSinceLastMarchingOrder;

    public bool AllowStandingSoldiers;

    /// <summary>
    /// Rectangle that AddSoldier samples spawn positions from, in x and z.
    /// </summary>
    public Vector3 SpawnableAreaTopLeft;
    public Vector3 SpawnableAreaBottomRight;
    /// <summary>
    /// CheckSnowfortValidPosition accepts only x strictly between TopLeft.x and BottomRight.x and z
    /// strictly between BottomRight.z and TopLeft.z. So TopLeft must hold the smaller x and the
    /// larger z.
    /// </summary>
    public Vector3 PlayableAreaTopLeft;
    public Vector3 PlayableAreaBottomRight;

    /// <summary>
    /// Update reads its chain tail to decide captures of empty structures, and both Update and
    /// RemoveSoldier add points to its Score.
    /// </summary>
    public Faction EnemyFaction;
    public GameObject AITarget;

    public List<Medic> Medics;
    public float LastAITurn;
    public float LastAILeftTurn;
    public float LastAIRightTurn;
    public int MarchingOrderFramesInARow;

    public bool Ready = false;
    /// <summary>
    /// When true, losing the leader costs points and brings a new one; when false, it shows game
    /// over.
    /// </summary>
    public bool RespawnLeader = false;
    /// <summary>
    /// Number of leader losses. It shortens the standing-soldier timer, raises its spawn chance and
    /// sets how many standing soldiers each respawn adds.
    /// </summary>
    public int RespawnCounter = 0;

    /// <summary>
    /// Time of the last successful standing-only spawn, used as the cooldown base in
    /// AIUpdate_HandleStandingSoldierSpawns.
    /// </summary>
    public float LastStandingOnlySpawn = 0;
    private TMP_Text ScoreText;

    public int Score = 0;

    private float LeaderNullTime;

    public bool StandingSoldiersEnabled = false;

    /// <summary>
    /// Income per second, which Update multiplies by Time.deltaTime. Null entries are skipped here
    /// because this can run before the lists are purged.
    /// </summary>
    public float CalculateResourcePointRate()
    {
        int builtSnowforts = 0;
        int builtSnowmen = 0;
        foreach (SnowfortSoldier ss in SnowfortSoldiers)
        {
            if (ss != null && ss.SnowfortBuilt)
            {
                ++builtSnowforts;
            }
        }
        foreach (SnowmanSoldier ss in SnowmanSoldiers)
        {
            if (ss != null && ss.SnowmanBuilt)
            {
                ++builtSnowmen;
            }
        }
        
            // The AI gets a bigger base and bigger multipliers. For example, with
            // ResourcePointRate 1, one built fort, no snowmen and 4 marching soldiers, the AI gets
            // 2.5 × (1.8 × 1 + 1.72) = 8.8 per second, and the player gets 2.25 × (1.7 × 1 + 1.32)
            // ≈ 6.8.
            if(!Player)
            { 
                return (ResourcePointRate + 1.5f) * ((builtSnowforts * 0.8f + 1.0f) * (0.9f * builtSnowmen + 1.0f) + MarchingSoldiers.Count * 0.43f);
            }
            else
            {
                return (ResourcePointRate + 1.25f) * ((builtSnowforts * 0.7f + 1.0f) * (0.8f * builtSnowmen + 1.0f) + MarchingSoldiers.Count * 0.33f);
            }
    }

    public GameObject BreadcrumbHolder;

    public GameObject SoldierInfoHolder;
    public SoldierInfoButton InfoButton;
    public GameObject Prefab_SoldierInfoButton;
    
    private void Awake()
    {

    }

	/// <summary>
	/// Prepares the faction for play. Until it runs, Ready stays false, so Update never calls
	/// AIUpdate and no leader respawn happens.
	/// </summary>
	public void Setup(int factionNumber, int resourcePoints = 100, Vector3? homeLocation = null, bool respawnLeader = false)
	{
        // Without a home location the current HomeLocation is kept, which is the origin unless set
        // elsewhere.
        if(homeLocation != null)
        {
            HomeLocation = (Vector3)homeLocation;
        }              

		FactionNumber = factionNumber;
		ResourcePoints = resourcePoints;
        Ready = true;
        RespawnLeader = respawnLeader;
        // AIUpdate_HandleMarchingTargetLocation and the target steering use the scene object with
        // this exact name.
        AITarget = GameObject.Find("AITarget");

        // The faction object needs a child named "Breadcrumbs". Otherwise Find returns null and
        // reading gameObject throws.
        BreadcrumbHolder = transform.Find("Breadcrumbs").gameObject;

        // Every 5 seconds, starting 5 seconds after Setup, UpdateScore adds one point.
        InvokeRepeating("UpdateScore", 5.0f, 5.0f);
	}

    /// <summary>
    /// Creates a free hurler as leader, enlarges it and its feeler colliders, and makes it the
    /// chain head. With randomSpawn it also moves the leader to a random valid spot.
    /// </summary>
    public void AddLeader(bool randomSpawn = false)
    {
        // Type 0 with freeBaby bypasses both the cost and the cap checks in AddSoldier, and
        // waitingToBeDrafted is false, so the leader never enters DraftedSoldiers.
        Leader = AddSoldier(0, false, true);
        if (Leader != null)
        {
           
            Leader.transform.position = HomeLocation;
            Leader.MaxHealth = 6;
            Leader.Health = 6;

            // Each axis gets its own random factor between 1.2 and 1.3, so the leader is larger
            // than normal and slightly uneven.
            Leader.transform.localScale = new Vector3(Random.Range(1.2f, 1.3f), Random.Range(1.2f, 1.3f), Random.Range(1.2f, 1.3f));
            Leader.GetComponent<BoxCollider>().size = new Vector3(5, 10, 12);
            Leader.transform.Find("FrontFeeler").GetComponent<BoxCollider>().center = new Vector3(0, 4.5f, 8f);
            Leader.transform.Find("FrontFeeler").GetComponent<BoxCollider>().size = new Vector3(6.0f, 10, 13f);

            Leader.transform.Find("LeftFeeler").GetComponent<BoxCollider>().center = new Vector3(-1.25f, 4.5f, 4.25f);
            Leader.transform.Find("LeftFeeler").GetComponent<BoxCollider>().size = new Vector3(4.0f, 10, 8f);
            Leader.transform.Find("RightFeeler").GetComponent<BoxCollider>().center = new Vector3(1.25f, 4.5f, 4.25f);
            Leader.transform.Find("RightFeeler").GetComponent<BoxCollider>().size = new Vector3(4.0f, 10, 8f);

                // The layer name includes the faction number, so faction 1 uses
                // "Faction1_Feelers". A scene without that layer gets -1 from NameToLayer.
                Leader.transform.Find("FrontFeeler").gameObject.layer = LayerMask.NameToLayer("Faction" + FactionNumber + "_Feelers");
                Leader.transform.Find("LeftFeeler").gameObject.layer = LayerMask.NameToLayer("Faction" + FactionNumber + "_Feelers");
                Leader.transform.Find("RightFeeler").gameObject.layer = LayerMask.NameToLayer("Faction" + FactionNumber + "_Feelers");

            // Leader is assigned before this call, so AddSoldierToChain sees soldier == Leader and
            // gives it no soldier to follow.
            AddSoldierToChain(Leader);
            
            // AddSoldier emptied the hurler meter because overrideReadyMeter was false. This
            // refills it so the leader costs no spawn time.
            HurlerReadyMeter = 100.0f;

            if(randomSpawn)
            {
                int tryCount = 0;
                bool found = false;
                // z is drawn from BottomRight.z up to TopLeft.z, the same order the validity check
                // expects.
                Vector3 candidatePosition = new Vector3(Random.Range(PlayableAreaTopLeft.x, PlayableAreaBottomRight.x), 1, Random.Range(PlayableAreaBottomRight.z, PlayableAreaTopLeft.z));
                // Up to 1000 samples, each checked against structures, soldiers, hazards and the
                // playable rectangle.
                while(tryCount < 1000 && !found)
                {
                    if(!CheckSnowfortValidPosition(candidatePosition))
                    {
                        candidatePosition = new Vector3(Random.Range(PlayableAreaTopLeft.x, PlayableAreaBottomRight.x), 1, Random.Range(PlayableAreaBottomRight.z, PlayableAreaTopLeft.z));
                    }
                    else
                    {
                        found = true;
                    }
                    ++tryCount;
                }
                if (found)
                {
                    Leader.transform.position = candidatePosition;
                }
                else
                {
                    // With no valid spot, the leader is destroyed and the whole creation repeats
                    // with random placement.
                    Destroy(Leader.gameObject);
                    AddLeader(true);
                }
        }
        }
        else
        {
            // AddSoldier returned nothing, so the attempt repeats with the same placement mode.
            AddLeader(randomSpawn);
        }
    }

    private bool OverdriveStarted;
    private bool SprintStarted;

    /// <summary>
    /// Runs the faction each frame in a fixed order: purge, soldier priority updates, timed
    /// effects, income, meters, then chain logic while a leader exists and respawn while it does
    /// not, AI for non-player sides, and the score text lookup.
    /// </summary>
    public void Update()
    {
        // Destroyed soldiers are dropped from the lists; Unity's == null matches destroyed objects.
        SnowmanSoldiers.RemoveAll(s => s == null);
        SnowfortSoldiers.RemoveAll(s => s == null);
        MarchingSoldiers.RemoveAll(s => s == null);
        DraftedSoldiers.RemoveAll(s => s == null);

        // PriorityUpdate runs on every listed soldier before the rest of this frame's faction
        // logic.
        foreach (Soldier s in AllSoldiers)
        {
            if(s != null)
            {
                s.PriorityUpdate();
            }
        }
        // The first frame of overdrive plays its sound once; OverdriveStarted stops it from
        // replaying every frame.
        if (OverdriveStartTime > 0.0f)
        {
            if(!OverdriveStarted)
            {
                OverdriveStarted = true;
                GameObject.Find("OverdriveSound").GetComponent<AudioSource>().Play();
            }
            // GetAllSoldiers always holds at least the Leader entry, so this loop runs at least
            // once and the timer can expire.
            foreach (Soldier s in GetAllSoldiers(false))
            {
                // Once the first soldier resets the start time to 0, Time.time − 0 is still above
                // 10 for the remaining soldiers. Time.time must exceed 10 for the timer to have
                // expired, so the whole list is cleared in the same pass.
                if (Time.time - OverdriveStartTime > 10.0f)
                {
                    s.Overdrive = false;
                    OverdriveStarted = false;
                    OverdriveStartTime = 0.0f;
                }
                else
                {
                    s.Overdrive = true;
                    // Holding the meter at 0 while the effect runs means it starts refilling only
                    // once the effect ends.
                    OverdriveReadyMeter = 0;
                }
            }
        }
        if (SprintStartTime > 0.0f)
        {
            if (!SprintStarted)
            {
                SprintStarted = true;
                GameObject.Find("SprintSound").GetComponent<AudioSource>().Play();
            }
            foreach (Soldier s in GetAllSoldiers(false))
            {
                // Same expiry rule as overdrive, with 8 seconds.
                if (Time.time - SprintStartTime > 8.0f)
                {
                    s.Sprint = false;
                    SprintStarted = false;
                    SprintStartTime = 0.0f;
                }
                else
                {
                    s.Sprint = true;
                    SprintReadyMeter = 0;
                }
            }
        }

        // Income is added every frame, whether the leader is alive or not.
        ResourcePoints += CalculateResourcePointRate() * Time.deltaTime;

        // Each meter refills at its own rate per second. A value at or above 100 is pinned to 100
        // on the next frame, so a meter can briefly read just over 100. Abs turns a negative value
        // positive before the increment. Hurlers refill in about 11.1 s from 0.
        if (HurlerReadyMeter < 100)
        {
            HurlerReadyMeter = Mathf.Abs(HurlerReadyMeter) + 9.0f * Time.deltaTime;
        }
        else
        {
            HurlerReadyMeter = 100;
        }
        // Defenders and builders refill at 6 per second, about 16.7 s from empty.
        if (DefenderReadyMeter < 100)
        {
            DefenderReadyMeter = Mathf.Abs(DefenderReadyMeter) + 6.0f * Time.deltaTime;
        }
        else
        {
            DefenderReadyMeter = 100;
        }
        if (BuilderReadyMeter < 100)
        {
            BuilderReadyMeter = Mathf.Abs(BuilderReadyMeter) + 6.0f * Time.deltaTime;
        }
        else
        {
            BuilderReadyMeter = 100;
        }
        // Refill rate grows with built snowmen: with 2 of them it is 0.8 + 2.2 = 3.0 per second,
        // about 33 s from empty.
        if (MedicReadyMeter < 100)
        {
            MedicReadyMeter = Mathf.Abs(MedicReadyMeter) + (0.8f + 1.1f * AllBuiltSnowmenCount) * Time.deltaTime;
        }
        else
        {
            MedicReadyMeter = 100;
        }
        // Sprint refills at 1.33 per second plus 1.5 per built snowman, so 2 snowmen give 4.33 per
        // second.
        if (SprintReadyMeter < 100)
        {
            SprintReadyMeter = Mathf.Abs(SprintReadyMeter) + (1.33f + 1.5f * AllBuiltSnowmenCount) * Time.deltaTime;
        }
        else
        {
            SprintReadyMeter = 100;
        }
        // Overdrive refills at 0.65 per second plus 1.1 per built snowman, so with no snowmen it
        // needs about 154 s.
        if (OverdriveReadyMeter < 100)
        {
           OverdriveReadyMeter = Mathf.Abs(OverdriveReadyMeter) + (0.65f + 1.1f * AllBuiltSnowmenCount) * Time.deltaTime;
        }
        else
        {
            OverdriveReadyMeter = 100;
        }

        if (Leader != null)
        {
            // A hold is active while a start time is set and the meter is not depleted.
            if (HoldPositionStartTime > 0.0f && !HoldPositionMeterDepleted)
            {
                if (HoldPositionStartTime > 0.0f && HoldPositionMeter <= 0.0f)
                {
                    HoldPositionMeterDepleted = true;
                    HoldPositionStartTime = 0.0f;
                }
                else
                {
                    // The meter drains from the value it had when the hold began: starting at 60,
                    // it reaches 0 after 3 s, and the next frame marks it depleted.
                    HoldPositionMeter = HoldPositionMeterStart - (Time.time - HoldPositionStartTime) * 20.0f;
                }

                // While holding, every marching soldier stops and kneels to load.
                foreach (Soldier soldier in MarchingSoldiers)
                {
                    soldier.Walking = false;
                    soldier.Moving = false;
                    soldier.Kneeling = true;
                    soldier.Loading = true;
                }
            }
            else
            {
                foreach (Soldier soldier in MarchingSoldiers)
                {
                    soldier.Kneeling = false;
                    soldier.Loading = false;
                }
                // Out of a hold, the meter refills at 20 per second, so a full refill from 0 takes
                // 5 s.
                if (HoldPositionMeter < 100)
                {
                    HoldPositionMeter = Mathf.Abs(HoldPositionMeter) + 20.0f * Time.deltaTime;
                }
                else
                {
                    HoldPositionMeter = 100;
                }
                // Tracking the start value every frame means a new hold drains from the current
                // meter level, not from 100.
                HoldPositionMeterStart = HoldPositionMeter;
                // Depletion clears only at exactly 100, which the pinning branch guarantees once
                // the meter overshoots.
                if (HoldPositionMeterStart == 100.0f)
                {
                    HoldPositionMeterDepleted = false;
                }
            }

            // Walking backwards lets RemoveAt run without skipping the entry that moves into the
            // freed index.
            for (int i = Medics.Count - 1; i >= 0; --i)
            {
                if (Medics[i] == null)
                {
                    Medics.RemoveAt(i);
                }
            }

            ++FramesSinceLastMarchingOrder;
            if (FramesSinceLastMarchingOrder > 15)
            {
                // A zero turn keeps the heading but refreshes breadcrumbs. If the leader is
                // kneeling, dead or not moving, the counter is not reset and the order is tried
                // again every frame.
                SetMarchingOrder(0);
            }

            // Drafting and structure pickup run every second frame and only while the chain is
            // non-empty, because each test measures distance to the tail.
            if (Time.frameCount % 2 == 0)
            { 
                if (MarchingSoldiers.Count > 0)
                {
                    foreach (Soldier soldier in DraftedSoldiers)
                    {
                        if (MarchingSoldiers[MarchingSoldiers.Count - 1] != null)
                        {
                            // The first drafted soldier within half of MarchingSpacing of the tail
                            // joins, for example within 2.5 when the spacing is 5.
                            if ((soldier.transform.position - MarchingSoldiers[MarchingSoldiers.Count - 1].transform.position).magnitude < MarchingSpacing * 0.5f)
                            {
                                soldier.DraftIntoChain(MarchingSoldiers[MarchingSoldiers.Count - 1]);
                                // Breaking right after Remove both limits drafting to one soldier
                                // per pass and stops the foreach before the changed list is
                                // enumerated again.
                                DraftedSoldiers.Remove(soldier);
                                AddSoldierToChain(soldier);
                                if (Player)
                                {
                                    GameObject.Find("AdvanceTrumpetCall").GetComponent<AudioSource>().Play();
                                }
                                break;
                            }
                        }
                    }
                    // Snowforts test the current tail, and the first one close enough takes it in.
                    // Forts not yet occupied can also be captured by the enemy tail.
                    foreach (SnowfortSoldier soldier in SnowfortSoldiers)
                    {
                        // Requiring two or more marching soldiers means this step never empties
                        // the chain.
                        if (soldier != null && MarchingSoldiers.Count > 1 && soldier != null && MarchingSoldiers[MarchingSoldiers.Count - 1] != null)
                        {
                            if ((soldier.transform.position - MarchingSoldiers[MarchingSoldiers.Count - 1].transform.position).magnitude < MarchingSpacing * 0.33f)
                            {
                                soldier.BuilderLoaded = true;
                                // The tail's object name decides the builder flag, so a soldier
                                // whose object name contains "Builder" counts.
                                if(MarchingSoldiers[MarchingSoldiers.Count - 1].gameObject.name.IndexOf("Builder") > -1)
                                {
                                    soldier.SourceSoldierWasABuilder = true;
                                }
                                // The fort takes over the tail's health, level and load before the
                                // tail object is destroyed.
                                soldier.MaxHealth = MarchingSoldiers[MarchingSoldiers.Count - 1].MaxHealth;
                                soldier.Health = MarchingSoldiers[MarchingSoldiers.Count - 1].Health;
                                soldier.CurrentLevel = MarchingSoldiers[MarchingSoldiers.Count - 1].CurrentLevel;

                                soldier.MaxLoad = MarchingSoldiers[MarchingSoldiers.Count - 1].MaxLoad;
                                soldier.CurrentLoad = MarchingSoldiers[MarchingSoldiers.Count - 1].CurrentLoad;
                                Soldier temp = MarchingSoldiers[MarchingSoldiers.Count - 1];
                                // The tail leaves the list before Destroy, so the next pass sees
                                // the new tail right away.
                                MarchingSoldiers.RemoveAt(MarchingSoldiers.Count - 1);
                                Destroy(temp.gameObject);
                                break;
                            }
                        }
                        // An unoccupied fort within full MarchingSpacing of the enemy tail is
                        // captured: the enemy gains points and the fort is removed and destroyed.
                        if(soldier != null)
                        {
                            if (EnemyFaction.MarchingSoldiers.Count > 0)
                            {
                                if(EnemyFaction.MarchingSoldiers[EnemyFaction.MarchingSoldiers.Count - 1] != null)
                                {
                                    if (!soldier.BuilderLoaded)
                                    {
                                        if ((soldier.transform.position - EnemyFaction.MarchingSoldiers[EnemyFaction.MarchingSoldiers.Count - 1].transform.position).magnitude < MarchingSpacing)
                                        {
                                            // UpdateScore adds the 25th point.
                                            EnemyFaction.Score += 24;
                                            EnemyFaction.UpdateScore();
                                            // Removal comes before DestroyYourself, and the break
                                            // that follows avoids continuing the foreach over the
                                            // changed list.
                                            SnowfortSoldiers.Remove(soldier);
                                            soldier.DestroyYourself();
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    foreach (SnowmanSoldier soldier in SnowmanSoldiers)
                    {
                        // The tail element is indexed before the Count > 1 test, so this code
                        // relies on MarchingSoldiers being non-empty, which the Count > 0 check
                        // above ensures.
                        if (soldier != null && MarchingSoldiers[MarchingSoldiers.Count - 1] != null && !soldier.BuilderLoaded && MarchingSoldiers.Count > 1 && soldier != null && MarchingSoldiers[MarchingSoldiers.Count - 1] != null)
                        {
                            // Snowmen use three quarters of the spacing, a wider reach than forts,
                            // and skip any snowman already occupied.
                            if ((soldier.transform.position - MarchingSoldiers[MarchingSoldiers.Count - 1].transform.position).magnitude < MarchingSpacing * 0.75f)
                            {
                                soldier.BuilderLoaded = true;
                                if (MarchingSoldiers[MarchingSoldiers.Count - 1].gameObject.name.IndexOf("Builder") > -1)
                                {
                                    soldier.SourceSoldierWasABuilder = true;
                                    soldier.ShovelGO.SetActive(true);
                                }
                                // A tail with an active toque gives the snowman the second body
                                // mesh and shows its toque.
                                if(MarchingSoldiers[MarchingSoldiers.Count - 1].Toque.gameObject.activeInHierarchy)
                                {
                                    soldier.Body.GetComponent<SkinnedMeshRenderer>().sharedMesh = soldier.BodyTypes[1];
                                    soldier.Toque.gameObject.active = true;
                                }
                                soldier.MaxHealth = MarchingSoldiers[MarchingSoldiers.Count - 1].MaxHealth;
                                soldier.Health = MarchingSoldiers[MarchingSoldiers.Count - 1].Health;
                                soldier.CurrentLevel = MarchingSoldiers[MarchingSoldiers.Count - 1].CurrentLevel;

                                soldier.MaxLoad = MarchingSoldiers[MarchingSoldiers.Count - 1].MaxLoad;
                                soldier.CurrentLoad = MarchingSoldiers[MarchingSoldiers.Count - 1].CurrentLoad;
                                // The snowman also copies the tail's scale, which forts do not.
                                soldier.transform.localScale = MarchingSoldiers[MarchingSoldiers.Count - 1].transform.localScale;
                                Soldier temp = MarchingSoldiers[MarchingSoldiers.Count - 1];
                                // SourceSoldierType records the tail's class as 0, 1 or 2. Only a
                                // builder leaves the shovel meshes visible.
                                if(temp is Hurler)
                                {
                                    soldier.SourceSoldierType = 0;
                                    SkinnedMeshRenderer[] smrs = soldier.ShovelGO.GetComponentsInChildren<SkinnedMeshRenderer>();
                                    foreach(SkinnedMeshRenderer smr in smrs)
                                    {
                                        smr.enabled = false;
                                    }

                                }
                                else if(temp is Defender)
                                {
                                    soldier.SourceSoldierType = 1;
                                    SkinnedMeshRenderer[] smrs = soldier.ShovelGO.GetComponentsInChildren<SkinnedMeshRenderer>();
                                    foreach (SkinnedMeshRenderer smr in smrs)
                                    {
                                        smr.enabled = false;
                                    }
                                }
                                else if(temp is Builder)
                                {
                                    soldier.SourceSoldierType = 2;
                                    SkinnedMeshRenderer[] smrs = soldier.ShovelGO.GetComponentsInChildren<SkinnedMeshRenderer>();
                                    foreach (SkinnedMeshRenderer smr in smrs)
                                    {
                                        smr.enabled = true;
                                    }
                                }
                                MarchingSoldiers.RemoveAt(MarchingSoldiers.Count - 1);
                                Destroy(temp.gameObject);
                                break;
                            }
                        }
                        // Same capture rule as forts, applied only to unoccupied snowmen.
                        if (soldier != null && !soldier.BuilderLoaded)
                        {
                            if (EnemyFaction.MarchingSoldiers.Count > 0)
                            {
                                if(EnemyFaction.MarchingSoldiers[EnemyFaction.MarchingSoldiers.Count - 1] != null)
                                {
                                    if ((soldier.transform.position - EnemyFaction.MarchingSoldiers[EnemyFaction.MarchingSoldiers.Count - 1].transform.position).magnitude < MarchingSpacing)
                                    {
                                        // UpdateScore adds the 25th point.
                                        EnemyFaction.Score += 24;
                                        EnemyFaction.UpdateScore();
                                        SnowmanSoldiers.Remove(soldier);
                                        soldier.DestroyYourself();
                                        break;
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }
        else
        {
            // With no leader, a new one spawns at a random spot once 10 seconds of the level have
            // passed, provided Setup ran and respawning is on. AddLeader refills the field, so
            // this fires once per loss.
            if(Ready && RespawnLeader && Time.timeSinceLevelLoad > 10)
            {
                AddLeader(true);
            }
        }
        // AIUpdate runs after the faction's own chain logic in the same frame.
        if (!Player && Ready)
        {
            AIUpdate();
        }
        else
        {

        }

        // The player's score label is looked up each frame until it exists. Finding it also calls
        // UpdateScore, which adds one point.
        if(Player && ScoreText == null)
        {
            if(GameObject.Find("Score") != null)
            {
                ScoreText = GameObject.Find("Score").GetComponent<TMP_Text>();
                UpdateScore();
            }
        }
    }

    /// <summary>
    /// Each call adds exactly one point; callers that grant larger awards add the rest to Score
    /// first.
    /// </summary>
    public void UpdateScore()
    {
        ++Score;
        if (Player && ScoreText != null)
        {
            ScoreText.text = "Score: " + Score;
        }
    }
    
    public void FixedUpdate()
    {
        
    }

    /// <summary>
    /// Appends a soldier to the chain. Any soldier but the leader follows the current tail and
    /// starts with a copy of the tail's first breadcrumb, so it heads where the tail is heading.
    /// The tail is read before the soldier is added, so this order matters.
    /// </summary>
    public void AddSoldierToChain(Soldier soldier)
    {
        // Any previous breadcrumbs are dropped by replacing the list.
        soldier.MarchingOrders = new List<GameObject>();
        if (MarchingSoldiers.Count > 0 && soldier != Leader)
        {

            soldier.FollowingSoldier = MarchingSoldiers[MarchingSoldiers.Count - 1];
            if (soldier.FollowingSoldier.MarchingOrders.Count > 0)
            {
                // The copy is a new object under BreadcrumbHolder, so the new soldier does not
                // share the tail's breadcrumb.
                GameObject temp = new GameObject("Breadcrumb");
                temp.transform.position = soldier.FollowingSoldier.MarchingOrders[0].transform.position;
                temp.transform.rotation = soldier.FollowingSoldier.MarchingOrders[0].transform.rotation;
                temp.transform.parent = BreadcrumbHolder.transform;
                soldier.MarchingOrders.Add(temp);
            }
        }
        MarchingSoldiers.Add(soldier);
    }

    /// <summary>
    /// Leader AI for one frame. While a collision looks imminent, it turns away from blocked
    /// feelers or at map corners. Otherwise it holds, steers toward targets, nudges away from
    /// obstacles and spawns units. Every 60 frames it also handles promotions and medics.
    /// </summary>
    public void AIUpdate()
    {        
        if (Leader != null)
        {
            // Runs every frame; the method itself acts only once every 3 seconds.
            AIUpdate_HandleMarchingTargetLocation();
            // Collision turns are skipped while the leader is dying.
            if (Leader.ImminentCollisionDetected && Leader.DieingCounter <= 0)
            {
                // At most one collision turn every 0.75 s.
                if (Time.time - LastAITurn > 0.75f)
                {
                    if (!Leader.Loading)
                    {
                        // A feeler blocked for more than 2 frames while the other is clear turns
                        // the leader toward the clear side. An order of 90 is recorded as a right
                        // turn, −90 as a left, each with a 1.25 s cooldown.
                        if (Leader.LeftFeeler.BlockFrameCount > 2 && Leader.RightFeeler.BlockFrameCount == 0 && Time.time - LastAIRightTurn > 1.25f)
                        {
                            LastAIRightTurn = Time.time;
                            SetMarchingOrder(90);
                        }
                        else if (Leader.LeftFeeler.BlockFrameCount == 0 && Leader.RightFeeler.BlockFrameCount > 2 && Time.time - LastAILeftTurn > 1.25f)
                        {
                            LastAILeftTurn = Time.time;
                            SetMarchingOrder(-90);
                        }
                        else if (Leader.LeftFeeler.BlockFrameCount == 0 && Leader.RightFeeler.BlockFrameCount == 0)
                        {
                            // Both feelers clear while a collision is imminent: outside the middle
                            // band of ±10 in both x and z, the leader gets a corner turn chosen by
                            // its rounded heading. For example, at (−20, 1, 15) facing 90° it
                            // turns by 90.
                            bool cornerTurn = false;
                            if (Leader.transform.position.z > 10)
                            {
                                if (Leader.transform.position.x < -10)
                                {
                                    if (Mathf.RoundToInt(Leader.transform.rotation.eulerAngles.y) == 0 || Mathf.RoundToInt(Leader.transform.rotation.eulerAngles.y) == 90)
                                    {
                                        SetMarchingOrder(90);
                                        LastAIRightTurn = Time.time;
                                        cornerTurn = true;
                                    }
                                    else
                                    {
                                        SetMarchingOrder(-90);
                                        LastAILeftTurn = Time.time;
                                        cornerTurn = true;
                                    }
                                }
                                else if (Leader.transform.position.x > 10)
                                {
                                    if (Mathf.RoundToInt(Leader.transform.rotation.eulerAngles.y) == 0 || Mathf.RoundToInt(Leader.transform.rotation.eulerAngles.y) == 270)
                                    {
                                        SetMarchingOrder(-90);
                                        LastAILeftTurn = Time.time;
                                        cornerTurn = true;
                                    }
                                    else
                                    {
                                        SetMarchingOrder(90);
                                        LastAIRightTurn = Time.time;
                                        cornerTurn = true;
                                    }
                                }
                            }
                            else if (Leader.transform.position.z < -10)
                            {
                                if (Leader.transform.position.x < -10)
                                {
                                    if (Mathf.RoundToInt(Leader.transform.rotation.eulerAngles.y) == 0 || Mathf.RoundToInt(Leader.transform.rotation.eulerAngles.y) == 270)
                                    {
                                        SetMarchingOrder(90);
                                        LastAIRightTurn = Time.time;
                                        cornerTurn = true;
                                    }
                                    else
                                    {
                                        SetMarchingOrder(-90);
                                        LastAILeftTurn = Time.time;
                                        cornerTurn = true;
                                    }
                                }
                                else if (Leader.transform.position.x > 10)
                                {
                                    if (Mathf.RoundToInt(Leader.transform.rotation.eulerAngles.y) == 0 || Mathf.RoundToInt(Leader.transform.rotation.eulerAngles.y) == 90)
                                    {
                                        SetMarchingOrder(-90);
                                        LastAILeftTurn = Time.time;
                                        cornerTurn = true;
                                    }
                                    else
                                    {
                                        SetMarchingOrder(90);
                                        LastAIRightTurn = Time.time;
                                        cornerTurn = true;
                                    }
                                }
                            }
                            // Inside the band, or at an edge that is not a corner, the AI picks a
                            // random side. It tries left half the time, and right when the left
                            // cooldown or the coin toss rules left out.
                            if (!cornerTurn)
                            {
                                if (Random.value < 0.5f && Time.time - LastAILeftTurn > 1.25f)
                                {
                                    MakeARandomTurn(-90);
                                    LastAILeftTurn = Time.time;
                                }
                                else if (Time.time - LastAIRightTurn > 1.25f)
                                {
                                    MakeARandomTurn(90);
                                    LastAIRightTurn = Time.time;
                                }
                            }
                        }
                    }
                    else
                    {
                        Debug.Log("Loading!!!");
                    }
                }
            }
            else
            {
                // Hold handling comes first, so a hold that starts here stops the marching
                // soldiers in the next Update.
                AIUpdate_HandleHoldPosition();
                bool steeringToTarget = AIUpdate_HandleTargetMarchingOrders();

                // The random nudge runs only when nothing is being steered toward, at least 3 s
                // after the last turn, with a 5% chance per frame (95..99 of 0..99), and never
                // while loading.
                if (!steeringToTarget && Time.time - LastAITurn > 3.0f && Random.Range(0, 100) >= 95 && !Leader.Loading)
                {
                    if (Leader.LeftFeeler.DetectingSomething && !Leader.RightFeeler.DetectingSomething)
                    {
                        SetMarchingOrder(90);
                    }
                    else if (!Leader.LeftFeeler.DetectingSomething && Leader.RightFeeler.DetectingSomething)
                    {
                        SetMarchingOrder(-90);
                    }
                }

                AIUpdate_HandleSoldierBuildingSpawns();
                AIUpdate_HandleStandingSoldierSpawns();

                // Only reset on frames without an imminent collision.
                MarchingOrderFramesInARow = 0;
            }
        }
        // Every 60 frames. A medic is sent only while there is a leader to heal.
        if (Time.frameCount % 60 == 0)
        {
            AIUpdate_HandlePromotions();
            // A full medic meter is spent only when the leader is hurt.
            if (MedicReadyMeter >= 100 && Leader != null && Leader.Health < Leader.MaxHealth)
            {
                SpawnMedic();
            }
        }
    }

    /// <summary>
    /// Turns the leader toward the first empty fort when the chain has at least two soldiers.
    /// Otherwise it turns toward the first drafted soldier, and when neither applies it falls back
    /// to AITarget. Returns true whenever a target exists, even on frames where no turn is made.
    /// </summary>
    public bool AIUpdate_HandleTargetMarchingOrders()
    {
        bool returnValue = false;
        List<SnowfortSoldier> emptySnowforts = GetEmptySnowforts();
        // With no drafted soldiers and no empty forts, it returns false and AIUpdate may make a
        // random nudge instead.
        if (DraftedSoldiers.Count > 0 || emptySnowforts.Count > 0)
        {
            GameObject target = null;
            
            // Forts need a spare soldier to take in, so they are chosen only with two or more
            // marching.
            if (MarchingSoldiers.Count > 1 && emptySnowforts.Count > 0)
            {
                target = emptySnowforts[0].gameObject;
            }
            else if (DraftedSoldiers.Count > 0)
            {
                target = DraftedSoldiers[0].gameObject;
            }

            if (target == null)
            {
                target = AITarget;
            }
            if (target != null)
            {
                returnValue = true;
                // One steering turn per second at most.
                if (Time.time - LastAITurn > 1.0f)
                {
                    // Turns happen only when the rounded heading points along the wrong axis. For
                    // example, with the target at larger x and smaller z, a heading of 270 gives
                    // −90 and a heading of 0 gives 90. Any other heading leaves the course
                    // unchanged.
                    if (Leader.transform.position.x < target.transform.position.x)
                    {
                        if (Leader.transform.position.z > target.transform.position.z)
                        {
                            if (Mathf.RoundToInt(Leader.transform.rotation.eulerAngles.y) == 270)
                            {
                                MakeARandomTurn(-90);
                            }
                            else if (Mathf.RoundToInt(Leader.transform.rotation.eulerAngles.y) == 0)
                            {
                                MakeARandomTurn(90);
                            }
                        }
                        if (Leader.transform.position.z < target.transform.position.z)
                        {
                            if (Mathf.RoundToInt(Leader.transform.rotation.eulerAngles.y) == 270)
                            {
                                MakeARandomTurn(90);
                            }
                            else if (Mathf.RoundToInt(Leader.transform.rotation.eulerAngles.y) == 180)
                            {
                                MakeARandomTurn(-90);
                            }
                        }
                    }
                    else if (Leader.transform.position.x > target.transform.position.x)
                    {
                        if (Leader.transform.position.z > target.transform.position.z)
                        {
                            if (Mathf.RoundToInt(Leader.transform.rotation.eulerAngles.y) == 90)
                            {
                                MakeARandomTurn(90);
                            }
                            else if (Mathf.RoundToInt(Leader.transform.rotation.eulerAngles.y) == 0)
                            {
                                MakeARandomTurn(-90);
                            }
                        }
                        if (Leader.transform.position.z < target.transform.position.z)
                        {
                            if (Mathf.RoundToInt(Leader.transform.rotation.eulerAngles.y) == 90)
                            {
                                MakeARandomTurn(-90);
                            }
                            else if (Mathf.RoundToInt(Leader.transform.rotation.eulerAngles.y) == 180)
                            {
                                MakeARandomTurn(90);
                            }
                        }
                    }
                }
            }
        }
        return returnValue;
    }

    /// <summary>
    /// Every 3 seconds, moves AITarget if its spot no longer passes the placement check, trying up
    /// to 50 random points.
    /// </summary>
    public void AIUpdate_HandleMarchingTargetLocation()
    {
        //Set the marching target location, once every 3 seconds: on the frame that passes a multiple of 3
        if (Time.time % 3.0f < (Time.time - Time.deltaTime) % 3.0f)
        {
            // The test includes soldiers, so any soldier within 10 of the target also makes it
            // move.
            if (!CheckSnowfortValidPosition(AITarget.transform.position))
            {
                for (int i = 0; i < 50; ++i)
                {
                    Vector3 nextTest = new Vector3(Random.Range(PlayableAreaTopLeft.x, PlayableAreaBottomRight.x), 1, Random.Range(PlayableAreaTopLeft.z, PlayableAreaBottomRight.z));
                    if (CheckSnowfortValidPosition(nextTest))
                    {
                        AITarget.transform.position = nextTest;
                        // Setting i past the bound ends the loop at the first valid point.
                        i = 51;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts an AI hold at random only when the leader's load is empty, keeps it while the load is
    /// below maximum, and ends it once the load is full.
    /// </summary>
    public void AIUpdate_HandleHoldPosition()
    {
        // The bound shrinks as time since the last hold grows. At 5 s the range is 0..20, so a
        // start has about a 0.5% chance per frame, and at 24.9 s it is near certain.
        if (Leader.CurrentLoad == 0 && AIHoldPositionStart == 0.0f && Random.Range(0.0f, 25 - (Time.time - lastAIHoldPosition)) < 0.1f)
        {
            AIHoldPositionStart = Time.time;
        }
        if (Leader.CurrentLoad < Leader.MaxLoad && AIHoldPositionStart != 0.0f)
        {
            // HoldPositionCommand does nothing if a hold already runs or the meter is depleted.
            // Update then keeps the soldiers kneeling until the meter empties.
            HoldPositionCommand();
            // Stamped on every holding frame, so the random-start cooldown counts from the end of
            // the last hold.
            lastAIHoldPosition = Time.time;
        }
        else
        {
            AIHoldPositionStart = 0.0f;
        }
    }

    public void AIUpdate_HandleSoldierBuildingSpawns()
    {
        //SpawnSoldierRelatedResources
        if (Time.time - AILastSoldierSpawnTime > Random.Range(0, 100) && ResourcePoints > 200 && AllSoldiers.Count < MaxSoldiers)
        {
            // The spawn time is stamped whenever the random gate passes, even if the meters block
            // the spawn, so the next try waits again.
            AILastSoldierSpawnTime = Time.time;
            if (BuilderReadyMeter >= 100 && HurlerReadyMeter >= 100 && DefenderReadyMeter >= 100)
            {
                    // The int overload excludes the upper bound, so this picks type 0, 1 or 2, and
                    // the soldier waits to be drafted.
                    AddSoldier(Random.Range(0, 3));
            }
        }

        // Structures need more than 100 points, at least two marching soldiers, room under the cap
        // and fewer than 2 unbuilt structures. The gate uses a random 0..999 second delay.
        if (Time.time - AILastSoldierSpawnTime > Random.Range(0, 1000) && ResourcePoints > 100 && MarchingSoldiers.Count > 1 && AllSoldiers.Count < MaxSoldiers && UnbuiltSnowfortCount() + UnbuiltSnowmanCount() < 2)
        {
            int itemType = -1;
            GameObject temp;
            // 60% forts, 40% snowmen. The placement preview is created only so it can be destroyed
            // below.
            if (Random.value < 0.6f)
            {
                temp = AddSnowfort();
                itemType = 0;
            }
            else
            {
                temp = AddSnowman();
                itemType = 1;
            }
            bool placementFound = false;
            int tryCount = 0;
            // Up to 50 random samples inside the playable area.
            Vector3 candidatePosition = new Vector3(Random.Range(PlayableAreaTopLeft.x, PlayableAreaBottomRight.x), 1, Random.Range(PlayableAreaBottomRight.z, PlayableAreaTopLeft.z));
            while (tryCount < 50 && !placementFound)
            {
                if (!CheckSnowfortValidPosition(candidatePosition))
                {
                    candidatePosition = new Vector3(Random.Range(PlayableAreaTopLeft.x, PlayableAreaBottomRight.x), 1, Random.Range(PlayableAreaBottomRight.z, PlayableAreaTopLeft.z));
                }
                else
                {
                    placementFound = true;
                }
                ++tryCount;
            }

            Destroy(temp);
            // PlaceSnowfort and PlaceSnowman check the spot and cost again. A snowman needs 250 at
            // this point, because AddSoldier refuses type 4 below that.
            if (placementFound)
            {
                if(itemType == 0)
                {
                    PlaceSnowfort(candidatePosition);
                }
                else if(itemType == 1)
                {
                    PlaceSnowman(candidatePosition);
                }
            }            
        }
    }

    /// <summary>
    /// Every 60 frames, promotes soldiers that are ready, badly hurt (health below 2) and
    /// affordable. The point threshold is 50 times the current level, so a level 0 soldier needs
    /// any positive balance.
    /// </summary>
    public void AIUpdate_HandlePromotions()
    {
        //Handle promotions
        foreach (Soldier soldier in AllSoldiers)
        {
            if (soldier.ReadyToLevel && ResourcePoints > soldier.CurrentLevel * 50 && soldier.Health < 2)
            {
                // Level 0 gets Promote(0). Level 1 gets Promote(1) and Promote(2) and is then set
                // to level 2. Level 2 gets Promote(1).
                if (soldier.CurrentLevel == 0)
                {
                    soldier.Promote(0);
                }
                else if (soldier.CurrentLevel == 1)
                {
                    soldier.Promote(1);
                    soldier.Promote(2);
                    soldier.CurrentLevel = 2;
                }
                else if (soldier.CurrentLevel == 2)
                {
                    soldier.Promote(1);
                }
            }
        }
    }

    /// <summary>
    /// Adds a standing-only soldier now and then. The chance and frequency rise with each leader
    /// loss.
    /// </summary>
    public void AIUpdate_HandleStandingSoldierSpawns()
    {
        // On the first frame of the level this only resets the cooldown base.
        if (Time.timeSinceLevelLoad > 0.0f)
        {
            if (Time.frameCount % 90 == 0)
            {
                // The cooldown is 45 s minus 5 s per respawn, never below 15: 3 respawns give 30
                // s, and 6 or more give 15 s.
                float timerMax = 45 - RespawnCounter * 5;
                if (timerMax < 15)
                {
                    timerMax = 15;
                }
                // Checked every 90 frames. The chance is the share of 0..99 above 90 −
                // RespawnCounter: 9% with no respawns and 14% after 5.
                if (Time.time - LastStandingOnlySpawn > timerMax && Random.Range(0, 100) > 90 - RespawnCounter)
                {
                    AddStandingSoldier();
                }
            }
        }
        else
        {
            LastStandingOnlySpawn = Time.time;
        }
    }

    /// <summary>
    /// Makes a fixed fort soldier with no fort: already built and occupied, range 35, on the
    /// obstacle layer, and without its fort model and side feelers. It is then placed at a random
    /// valid spot or thrown away.
    /// </summary>
    public void AddStandingSoldier()
    {
        // Type 3 has no cost and no cap in AddSoldier, and the cast expects the prefab's soldier
        // to be a SnowfortSoldier.
        SnowfortSoldier tempStanding = (SnowfortSoldier)AddSoldier(3, false);
        tempStanding.BuildAnimationComplete();
        tempStanding.BuilderLoaded = true;
        tempStanding.StandingOnly = true;
        tempStanding.SnowfortBuilt = true;
        tempStanding.Range = 35;
        tempStanding.MoveToLayer("Obstacles");
        Destroy(tempStanding.SnowfortGO);
        Destroy(tempStanding.transform.Find("LeftFeeler").gameObject);
        Destroy(tempStanding.transform.Find("RightFeeler").gameObject);

        // Up to 50 random samples inside the playable area.
        bool placementFound = false;
        int tryCount = 0;
        Vector3 candidatePosition = new Vector3(Random.Range(PlayableAreaTopLeft.x, PlayableAreaBottomRight.x), 1, Random.Range(PlayableAreaBottomRight.z, PlayableAreaTopLeft.z));
        while (tryCount < 50 && !placementFound)
        {
            if (!CheckSnowfortValidPosition(candidatePosition))
            {
                candidatePosition = new Vector3(Random.Range(PlayableAreaTopLeft.x, PlayableAreaBottomRight.x), 1, Random.Range(PlayableAreaBottomRight.z, PlayableAreaTopLeft.z));
            }
            else
            {
                placementFound = true;
            }
            ++tryCount;
        }

        if (placementFound)
        {
            // The soldier is a child of the fort prefab root, so the parent is moved too.
            tempStanding.transform.position = candidatePosition;
            tempStanding.transform.parent.position = candidatePosition;
            LastStandingOnlySpawn = Time.time;
        }
        else
        {
            // Destroying the prefab root removes the soldier too. Update's null purge then drops
            // it from SnowfortSoldiers.
            Destroy(tempStanding.transform.parent.gameObject);
        }
    }

    /// <summary>
    /// Turns the leader by 90 or −90. A preferred side is used unless its feeler detects something,
    /// in which case the no-preference rule decides.
    /// </summary>
    public void MakeARandomTurn(int preference = -1)
    {
        if (preference != -1)
        {
            if (preference == -90)
            {
                if (Leader.LeftFeeler.DetectingSomething)
                {
                    MakeARandomTurn();
                }
                else
                {
                    SetMarchingOrder(-90);
                }
            }
            else if (preference == 90)
            {
                if (Leader.RightFeeler.DetectingSomething)
                {
                    MakeARandomTurn();
                }
                else
                {
                    SetMarchingOrder(90);
                }
            }
        }
        else
        {
            // With no preference, the leader turns away from the single side that detects
            // something. When both or neither detect, half the time there is no turn and otherwise
            // left and right are equally likely, 25% each. Any preference other than −1, 90 or −90
            // does nothing.
            if (Leader.LeftFeeler.DetectingSomething && !Leader.RightFeeler.DetectingSomething)
            {
                SetMarchingOrder(90);
            }
            else if (!Leader.LeftFeeler.DetectingSomething && Leader.RightFeeler.DetectingSomething)
            {
                SetMarchingOrder(-90);
            }
            else if (Random.value > 0.5f)
            {
                if (Random.value > 0.5f)
                {
                    SetMarchingOrder(-90);
                }
                else
                {
                    SetMarchingOrder(90);
                }
            }
        }
        
    }

    /// <summary>
    /// Creates and registers a soldier. Types 0, 1 and 2 are hurler, defender and builder, type 3 a
    /// snowfort with a soldier and type 4 a snowman with a soldier. Returns null when the cost or
    /// cap check fails.
    /// </summary>
    public Soldier AddSoldier(int soldierType = 0, bool waitingToBeDrafted = true, bool freeBaby = false, bool overrideReadyMeter = false)
    {
        Soldier tempSoldier = null;
        // Costs are 200 for type 0 and 250 for types 1, 2 and 4, and type 3 is free. freeBaby
        // waives the checks. Type 4 is only checked here, not charged; PlaceSnowman charges it.
        // Unknown types fail and return null.
        if (soldierType == 0 && (freeBaby || ResourcePoints >= 200) 
               || (soldierType == 1 && (freeBaby || ResourcePoints >= 250))
               || (soldierType == 2 && (freeBaby || ResourcePoints >= 250))
               || soldierType == 3 || (soldierType == 4 && (freeBaby || ResourcePoints >= 250))
              )
        {
            // Only AllInPlaySoldiers counts toward the cap. freeBaby and structure types skip it.
            if (freeBaby || AllInPlaySoldiers.Count < MaxSoldiers || soldierType == 3 || soldierType == 4)
            { 
                GameObject tempSoldierGO = null;
                if (soldierType == 0)
                {
                    tempSoldierGO = Instantiate(Prefab_Hurler);
                    if (!freeBaby)
                    {
                        ResourcePoints -= 200;
                    }
                    if (!overrideReadyMeter)
                    {
                        HurlerReadyMeter = 0;
                    }
                }
                if (soldierType == 1)
                {
                    tempSoldierGO = Instantiate(Prefab_Defender);
                    if (!freeBaby)
                    {
                        ResourcePoints -= 250;
                    }
                    if (!overrideReadyMeter)
                    {
                        DefenderReadyMeter = 0;
                    }
                }
                if (soldierType == 2)
                {
                    tempSoldierGO = Instantiate(Prefab_Builder);
                    if (!freeBaby)
                    {
                        ResourcePoints -= 250;
                    }
                    if (!overrideReadyMeter)
                    {
                        BuilderReadyMeter = 0;
                    }
                }

                // Structure prefabs hold their soldier on a child, so later code moves the prefab
                // root through transform.parent.
                if (soldierType == 3)
                {
                    tempSoldierGO = Instantiate(Prefab_SnowfortWithSoldier);
                    tempSoldier = tempSoldierGO.GetComponentInChildren<Soldier>();
                }
                else if (soldierType == 4)
                {
                    tempSoldierGO = Instantiate(Prefab_SnowmanWithSoldier);
                    tempSoldier = tempSoldierGO.GetComponentInChildren<Soldier>();
                }
                else
                {
                    tempSoldier = tempSoldierGO.GetComponent<Soldier>();
                }

                bool positionFound = true;
                int tryCount = 0;
                // Tries up to 50 spawn points. On success tryCount jumps past the limit to end the
                // loop. With no valid point the last sample is used anyway.
                Vector3 candidatePosition = new Vector3(Random.Range(SpawnableAreaTopLeft.x, SpawnableAreaBottomRight.x), 1, Random.Range(SpawnableAreaTopLeft.z, SpawnableAreaBottomRight.z));
                while (tryCount < 50)
                {
                    positionFound = true;

                    if (!CheckSnowfortValidPosition(candidatePosition))
                    {
                        positionFound = false;
                    }
                    if (!positionFound)
                    {
                        candidatePosition = new Vector3(Random.Range(SpawnableAreaTopLeft.x, SpawnableAreaBottomRight.x), 1, Random.Range(SpawnableAreaTopLeft.z, SpawnableAreaBottomRight.z));
                    }
                    else
                    {
                        tryCount += 50;
                    }
                    ++tryCount;
                }

                tempSoldier.transform.position = candidatePosition;
                // Soldiers face +90 when home is on the negative x side and −90 otherwise.
                if (HomeLocation.x < 0)
                {
                    tempSoldier.transform.Rotate(Vector3.up, 90);
                }
                else
                {
                    tempSoldier.transform.Rotate(Vector3.up, -90);
                }

                // Reset on every call, so AI soldiers and player snowmen receive a null button.
                InfoButton = null;
                if (Player && soldierType != 4)
                {
                    GameObject tempInfoButtonGO = Instantiate(Prefab_SoldierInfoButton, SoldierInfoHolder.transform);
                    InfoButton = tempInfoButtonGO.GetComponent<SoldierInfoButton>();
                    if(soldierType == 1)
                    {
                        InfoButton.Image_Soldier.sprite = InfoButton.sprite_Defender;
                    }
                    else if(soldierType == 2)
                    {
                        InfoButton.Image_Soldier.sprite = InfoButton.sprite_Builder;
                    }
                    else
                    {
                        InfoButton.Image_Soldier.sprite = InfoButton.sprite_Hurler;
                    }
                }
                // Setup runs after positioning and before list registration.
                tempSoldier.Setup(this, waitingToBeDrafted, InfoButton);

                // Structures enter their own list, and waitingToBeDrafted also adds the soldier to
                // DraftedSoldiers. Callers placing structures pass false, so those are not
                // drafted.
                if (soldierType == 3)
                {
                    SnowfortSoldiers.Add(tempSoldier);
                }
                if (soldierType == 4)
                {
                    SnowmanSoldiers.Add(tempSoldier);
                }
                if(waitingToBeDrafted)
                { 
                    DraftedSoldiers.Add(tempSoldier);
                }
                return tempSoldier;
            }
           
        }
        return tempSoldier;
    }

    /// <summary>
    /// Handles a soldier's loss. A follower is unlinked from the chain and destroyed. The leader is
    /// either respawned at a cost to this side or ends the game.
    /// </summary>
    public void RemoveSoldier(Soldier targetSoldier)
    {
        if (targetSoldier != Leader)
        {
            // Anyone following the lost soldier now follows that soldier's own leader, so the
            // chain closes the gap.
            foreach (Soldier soldier in MarchingSoldiers)
            {
                if (soldier.FollowingSoldier == targetSoldier)
                {
                    soldier.FollowingSoldier = targetSoldier.FollowingSoldier;
                }
            }
            foreach (SnowmanSoldier soldier in SnowmanSoldiers)
            {
                if (soldier == targetSoldier)
                {
                    SnowmanSoldiers.Remove(soldier);
                    break;
                }
            }
            MarchingSoldiers.Remove(targetSoldier);
            DraftedSoldiers.Remove(targetSoldier);
            targetSoldier.DestroyYourself();
        }
        else
        {
            // Each leader loss gives the enemy 100 points, except in the first 5 seconds of play,
            // and raises RespawnCounter.
            if (RespawnLeader)
            {
                if (Time.time > 5.0f)
                {
                    EnemyFaction.Score += 100;
                }
                ++RespawnCounter;
                
                if (StandingSoldiersEnabled)
                {
                    // Adds as many standing soldiers as there have been losses, 2 s apart. The
                    // third loss, for example, schedules them at 0, 2 and 4 s.
                    for (int i = 0; i < RespawnCounter; ++i)
                    {
                        Invoke("AddStandingSoldier", i * 2.0f);
                    }
                }
                // Clearing the turn timers lets the new leader turn right away.
                LastAITurn = 0.0f;
                LastAILeftTurn = 0.0f;
                LastAIRightTurn = 0.0f;


                // On the 21st loss, full achievement progress is reported through Unity's Social
                // API, and ScoreSent receives the result.
                if (RespawnCounter == 21) { 
                    Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER", 100.0, (bool success) => { ScoreSent(success); });
                }

                Destroy(targetSoldier.gameObject);
                // Every marching soldier has its breadcrumbs dropped and is killed, so the new
                // leader starts with an empty chain.
                foreach (Soldier soldier in MarchingSoldiers)
                {
                    if (soldier != null)
                    {
                        soldier.MarchingOrders = new List<GameObject>();
                        soldier.Kill(true);
                    }
                }
                try
                {
                    // Destroy takes effect only at the end of the frame. Each child is detached
                    // first so childCount falls; without that the loop would never end.
                    while (BreadcrumbHolder.transform.childCount > 0)
                    {
                        Transform temp = BreadcrumbHolder.transform.GetChild(0);
                        temp.parent = null;
                        Destroy(temp.gameObject);
                    }
                }
                catch(System.Exception e)
                {
                    Debug.Log("Errror clearing breadcrumbs: " + e.Message);
                }

                // The new leader spawns at a random valid spot, and the side gets 800 points
                // toward rebuilding.
                AddLeader(true);
                ResourcePoints += 800;
            }
            else
            {
                Destroy(targetSoldier.gameObject);
                FindObjectOfType<GameManager>().DisplayGameOver();
            }
        }
    }

    /// <summary>
    /// Creates a snowman placement preview tied to this faction. The caller owns the returned
    /// object.
    /// </summary>
    public GameObject AddSnowman()
    {
        GameObject temp = Instantiate(Prefab_PlacingSnowman);
        temp.GetComponent<PlacingSnowman>().CurrentFaction = this;
        return temp;
    }
    
    /// <summary>
    /// Places a snowman at a valid spot. The caller needs 200 points here and 250 inside
    /// AddSoldier, and 200 are charged.
    /// </summary>
    public bool PlaceSnowman(Vector3 position)
    {
        if (CheckSnowfortValidPosition(position) && ResourcePoints >= 200)
        {
            Soldier temp = AddSoldier(4, false);
            if (temp != null)
            {
                // The snowman prefab root moves to the spot and the soldier is reset to its
                // origin.
                temp.transform.parent.position = position;
                temp.transform.localPosition = Vector3.zero;
                ResourcePoints -= 200;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Destroys the first snowman preview found in the scene, whichever faction owns it.
    /// </summary>
    public void CancelAddSnowman()
    {
        if (FindObjectOfType<PlacingSnowman>() != null)
        {
            Destroy(FindObjectOfType<PlacingSnowman>().gameObject);
        }
    }

    /// <summary>
    /// Creates a snowfort placement preview tied to this faction. The caller owns the returned
    /// object.
    /// </summary>
    public GameObject AddSnowfort()
    {
        GameObject temp = Instantiate(Prefab_PlacingSnowfort);
        temp.GetComponent<PlacingSnowfort>().CurrentFaction = this;
        return temp;
    }

    /// <summary>
    /// Places a fort at a valid spot for 100 points. AddSoldier charges nothing for type 3, so 100
    /// is the whole cost.
    /// </summary>
    public bool PlaceSnowfort(Vector3 position)
    {
        if (CheckSnowfortValidPosition(position) && ResourcePoints >= 100)
        {
            Soldier temp = AddSoldier(3, false);
            if (temp != null)
            {
               
                // The fort soldier is shrunk to three quarters before the prefab root moves to the
                // spot.
                temp.transform.localScale = temp.transform.localScale * 0.75f;
                temp.transform.parent.position = position;
                temp.transform.localPosition = Vector3.zero;
                ResourcePoints -= 100;
                return true;
            }
            return false;
        }
        
        return false;
    }

    /// <summary>
    /// Destroys the first snowfort preview found in the scene, whichever faction owns it.
    /// </summary>
    public void CancelAddSnowfort()
    {
        if (FindObjectOfType<PlacingSnowfort>() != null)
        {
            Destroy(FindObjectOfType<PlacingSnowfort>().gameObject);
        }
    }

    /// <summary>
    /// Tests whether a point is free for placement. The clearances are 15 from tagged snowforts, 10
    /// from tagged snowmen, 10 from any soldier (unless turned off) and 17.5 from tagged hazards,
    /// and the point must lie strictly inside the playable rectangle.
    /// </summary>
    public bool CheckSnowfortValidPosition(Vector3 position, bool includeSoldiers = true)
    {
        // Every call scans the scene by tag, and by type for soldiers. The retry loops that call
        // it up to 50, 100 or 1000 times repeat those scans on each try.
        GameObject[] forts = GameObject.FindGameObjectsWithTag("snowfort");
        GameObject[] snowmen = GameObject.FindGameObjectsWithTag("snowman");
        GameObject[] hazards = GameObject.FindGameObjectsWithTag("hazard");

        foreach (GameObject fort in forts)
        {
            if ((fort.transform.position - position).magnitude < 15)
            {
                return false;
            }
        }

        foreach (GameObject snowman in snowmen)
        {
            if ((snowman.transform.position - position).magnitude < 10)
            {
                return false;
            }
        }

        // Medic spawning passes false so soldiers do not block a spot.
        if (includeSoldiers)
        {
            Soldier[] soldiers = FindObjectsOfType<Soldier>();
            foreach (Soldier soldier in soldiers)
            {
                if ((soldier.transform.position - position).magnitude < 10)
                {
                    return false;
                }
            }
        }
        foreach (GameObject hazard in hazards)
        {
            if ((hazard.transform.position - position).magnitude < 17.5f)
            {
                return false;
            }
        }
        
        // With TopLeft (−50, 0, 40) and BottomRight (50, 0, −40), the point (0, 1, 39.9) passes,
        // while (0, 1, 40) and (50, 1, 0) fail the strict bounds.
        if (position.x > PlayableAreaTopLeft.x && position.x < PlayableAreaBottomRight.x && PlayableAreaTopLeft.z > position.z && PlayableAreaBottomRight.z < position.z)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Medics spawn within 60 of the leader and may sit near soldiers. The prefab is created before
    /// the search, and it is destroyed again when no spot is found.
    /// </summary>
    public Medic SpawnMedic()
    {
        bool spawnFound = false;
        int tryCount = 0;

        GameObject medicGO = Instantiate(Prefab_Medic);
        medicGO.GetComponent<Medic>().CurrentFaction = this;

        // Medics sample at height 0, unlike the height of 1 used elsewhere. This first sample is
        // replaced before its first check.
        Vector3 candidatePosition = new Vector3(Random.Range(PlayableAreaTopLeft.x, PlayableAreaBottomRight.x), 0, Random.Range(PlayableAreaTopLeft.z, PlayableAreaBottomRight.z));
        while(!spawnFound && tryCount < 100)
        {
            candidatePosition = new Vector3(Random.Range(PlayableAreaTopLeft.x, PlayableAreaBottomRight.x), 0, Random.Range(PlayableAreaTopLeft.z, PlayableAreaBottomRight.z));
            // Up to 100 samples. Each must pass the placement test and lie within 60 of the
            // leader, so Leader must be non-null.
            spawnFound = CheckSnowfortValidPosition(candidatePosition, false); //Exclude Soldiers
            if (spawnFound)
            {
                if ((candidatePosition - Leader.transform.position).magnitude > 60)
                {
                    spawnFound = false;
                }
            }
            ++tryCount;          
        }

        if(spawnFound)
        {
            // The meter is spent only when a medic is actually placed.
            MedicReadyMeter = 0;
            medicGO.transform.position = candidatePosition;
            // The medic faces the world origin.
            medicGO.transform.LookAt(Vector3.zero, Vector3.up);
            Medics.Add(medicGO.GetComponent<Medic>());
            return medicGO.GetComponent<Medic>();
        }
        Destroy(medicGO);
        return null;
    }

    /// <summary>
    /// Builds a fresh list: the Leader entry first, then the chain, occupied forts, and snowmen
    /// whose body renderer is enabled. Update's sprint and overdrive loops use it.
    /// </summary>
    public List<Soldier> GetAllSoldiers(bool excludeEmptySnowforts = false)
    {
        List<Soldier> temp = new List<Soldier>();
        temp.Add(Leader);

        temp.AddRange(MarchingSoldiers);
        foreach (SnowfortSoldier soldier in SnowfortSoldiers)
        {
            if (soldier.BuilderLoaded)
            {
                temp.Add(soldier);
            }
        }
        foreach (SnowmanSoldier soldier in SnowmanSoldiers)
        {
            if (soldier != null && soldier.Body.GetComponent<SkinnedMeshRenderer>().enabled)
            {
                temp.Add(soldier);
            }
        }
        return temp;
    }

    /// <summary>
    /// Starts a hold only when none is running and the meter is not depleted. Update does the
    /// draining and the kneeling.
    /// </summary>
    public void HoldPositionCommand()
    {
        if (HoldPositionStartTime == 0.0f && !HoldPositionMeterDepleted)
        {
            HoldPositionStartTime = Time.time;
        }
    }

    /// <summary>
    /// Turns the leader by directionChange degrees and hands each follower a breadcrumb at the
    /// leader's current pose. A zero change only refreshes breadcrumbs. It needs a non-null Leader.
    /// </summary>
    public void SetMarchingOrder(int directionChange, bool overrideMovement = false)
    {
        // Any non-zero request stamps the turn time, even if the order is then refused.
        if(directionChange != 0)
        {
            LastAITurn = Time.time;
        } 
        
        // Orders are refused while the leader kneels or is dead, and unless it is moving or
        // overrideMovement is set.
        if(!Leader.Kneeling && !Leader.Dead)
        {
            if(Leader.Moving || overrideMovement)
            {
                // Clearing the feeler trigger lists means the turned leader starts detecting
                // fresh.
                Leader.LeftFeeler.TriggerList = new List<Collider>();
                Leader.RightFeeler.TriggerList = new List<Collider>();

                FramesSinceLastMarchingOrder = 0;

                Leader.Rotate(directionChange);

                int tempCounter = 0;
                foreach (Soldier soldier in MarchingSoldiers)
                {
                    ++tempCounter;
                    // The leader keeps a single tagged breadcrumb that is moved to its pose.
                    // Followers each get a new one appended, so they reach this turn point in
                    // order.
                    if (soldier == Leader)
                    {
                        if (soldier.MarchingOrders.Count == 0)
                        {
                            GameObject breadcrumb = new GameObject();
                            breadcrumb.name = "Breadcrumb";
                            breadcrumb.tag = "Breadcrumb";
                            breadcrumb.transform.position = Leader.transform.position;
                            breadcrumb.transform.rotation = Leader.transform.rotation;
                            breadcrumb.transform.parent = BreadcrumbHolder.transform;
                            soldier.MarchingOrders.Add(breadcrumb);
                        }
                        else
                        {
                            GameObject breadcrumb = soldier.MarchingOrders[0];
                            breadcrumb.transform.position = Leader.transform.position;
                            breadcrumb.transform.rotation = Leader.transform.rotation;
                        }
                    }
                    else
                    {
                        // The counter counts every list element, the leader included. For the list
                        // [Leader, A, B], A gets 2 and B gets 3.
                        soldier.MarchingPosition = tempCounter;
                        GameObject breadcrumb = new GameObject("Breadcrumb");
                        breadcrumb.transform.position = Leader.transform.position;
                        breadcrumb.transform.rotation = Leader.transform.rotation;
                        breadcrumb.transform.parent = BreadcrumbHolder.transform;
                        soldier.MarchingOrders.Add(breadcrumb);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Callback for the achievement report in RemoveSoldier; it takes no action on the result.
    /// </summary>
    public void ScoreSent(bool success)
    {

    }
}
