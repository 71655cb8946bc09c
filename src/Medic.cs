/*
 * A wandering healer: it walks along a heading that a coroutine re-rolls every
 * directionChangeInterval seconds, leaves footprints through animation events, heals nearby
 * soldiers of its faction every 3 seconds and destroys itself MaxLifeTime seconds after Awake.
 * Update turns and moves the body, while NewHeadingRoutine and OnTriggerStay choose headings and
 * send it toward the world origin when it leaves the faction's playable area. CurrentFaction must
 * be set before Start, which reads it unchecked.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class Medic : MonoBehaviour
{

    public float speed = 40;
    public float directionChangeInterval = 2;
    public float maxHeadingChange = 30;
    private CharacterController controller;
    public Rigidbody RB;
    public GameObject FootPrintHolder;
    public GameObject Prefab_Footprint;
    public GameObject KegGO;
    public GameObject[] FootPrints;
    public Faction CurrentFaction;
    public float StartTime;
    public float MaxLifeTime = 15;

    public float LastPulse;
    public float Range = 40;

    void Awake()
    {
        controller = GetComponent<CharacterController>();
        StartTime = Time.time;
        heading = Random.Range(0, 360);
        transform.eulerAngles = new Vector3(0, heading, 0);

        FootPrintHolder = GameObject.Find("FootPrintHolder");
    }

    public Transform ParticleTransform;

    void Start()
    { 
        // Events at 0, 1, 2 and 3 seconds into clip 2 pass foot indices 0 to 3, so FootPrints
        // needs at least four entries.
        AddEvent(2, 0.0f, "FootStep", 0);
        AddEvent(2, 1.0f, "FootStep", 1);
        AddEvent(2, 2.0f, "FootStep", 2);
        AddEvent(2, 3.0f, "FootStep", 3);
        StartCoroutine(NewHeading());

        if (CurrentFaction.FactionNumber == 2)
        {
            var main = ParticleTransform.GetComponent<ParticleSystem>().main;
            main.startColor = new Color(0f, 0f, 1f, 0.5f);
        }
    }

    void Update()
    {
        if (CurrentFaction != null)
        {
            ParticleTransform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
            // Slerping at directionChangeInterval times deltaTime turns the body gradually;
            // SimpleMove then moves it forward at speed units per second.
            transform.eulerAngles = Vector3.Slerp(transform.eulerAngles, targetRotation, Time.deltaTime * directionChangeInterval);
            Vector3 forward = transform.TransformDirection(Vector3.forward);
            controller.SimpleMove(forward * speed);

            if (Time.time - StartTime > MaxLifeTime)
            {
                Destroy(this.gameObject);
            }
            else if (Time.time - LastPulse > 3)
            {
                // Each pulse plays the sound with about a one-in-three chance, then heals by 1
                // every faction soldier closer than Range and below full health.
                if(Random.value < 0.33)
                            GameObject.Find("MedicSound").GetComponent<AudioSource>().Play();

                foreach (Soldier s in CurrentFaction.GetAllSoldiers(true))
                {
                    LastPulse = Time.time;
                    if (s != null)
                        if ((s.transform.position - transform.position).magnitude < Range)
                        {
                            if (s.Health < s.MaxHealth)
                            {
                                s.Heal(1);
                                
                            }
                        }
                }
                LastPulse = Time.time;
            }
        }
    }

    public void FootStep(int foot)
    {

        GameObject newFootPrint = Instantiate(Prefab_Footprint, FootPrintHolder.transform);
        newFootPrint.transform.position = FootPrints[foot].transform.position;
        newFootPrint.transform.localScale = new Vector3(10, 10, 10);
    }
    private void AddEvent(int clipIndex, float time, string functionName, int parameter)
    {
        Animator anim = GetComponent<Animator>();
        AnimationEvent evt = new AnimationEvent();
        evt.functionName = functionName;
        evt.intParameter = parameter;
        evt.time = time;
        AnimationClip clip = anim.runtimeAnimatorController.animationClips[clipIndex];
        // Every medic shares the clip, so an event the first one added is not added again.
        if (!System.Array.Exists(clip.events, e => e.functionName == functionName && e.time == time))
        {
            clip.AddEvent(evt);
        }
    }

    private float heading;
    private Vector3 targetRotation;

    IEnumerator NewHeading()
    {
        while (true)
        {
            NewHeadingRoutine();
            yield return new WaitForSeconds(directionChangeInterval);
        }
    }

    void NewHeadingRoutine()
    {
        // Clamping keeps the window inside 0 to 360 degrees: a heading of 10 gives 0 to 40, one of
        // 350 gives 320 to 360.
        var floor = Mathf.Clamp(heading - maxHeadingChange, 0, 360);
        var ceil = Mathf.Clamp(heading + maxHeadingChange, 0, 360);
        heading = Random.Range(floor, ceil);

        targetRotation = new Vector3(0, heading, 0);

        // TopLeft holds minimum x and maximum z, BottomRight maximum x and minimum z. Outside,
        // Atan2(-x, -z) aims at the origin with yaw 0 facing +z: at (100, 0, 0) it gives -90,
        // wrapped to 270, facing -x.
        if (transform.position.x < CurrentFaction.PlayableAreaTopLeft.x ||
            transform.position.x > CurrentFaction.PlayableAreaBottomRight.x ||
            transform.position.z > CurrentFaction.PlayableAreaTopLeft.z ||
            transform.position.z < CurrentFaction.PlayableAreaBottomRight.z)
        {
            //direction towards 0;0
            heading = Mathf.Repeat(Mathf.Atan2(-transform.position.x, -transform.position.z) * Mathf.Rad2Deg, 360);
            targetRotation = new Vector3(0, heading, 0);
        }
    }


    /// <summary>
    /// Runs every physics step while overlapping any trigger, turning 4 degrees per step until the
    /// medic slips free.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        //stuck at wall
        heading = heading + 4;
        targetRotation = new Vector3(0, heading, 0);
        if (transform.position.x < CurrentFaction.PlayableAreaTopLeft.x ||
            transform.position.x > CurrentFaction.PlayableAreaBottomRight.x ||
            transform.position.z > CurrentFaction.PlayableAreaTopLeft.z ||
            transform.position.z < CurrentFaction.PlayableAreaBottomRight.z)
        {
            //direction towards 0;0
            heading = Mathf.Repeat(Mathf.Atan2(-transform.position.x, -transform.position.z) * Mathf.Rad2Deg, 360);
            targetRotation = new Vector3(0, heading, 0);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        Debug.Log("Medic ontriggerenter" + other.gameObject.name);


    }
}
