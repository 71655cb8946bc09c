using UnityEngine;

public class Snowball : MonoBehaviour
{
    public ParticleSystem Particles;
    public Collider Collider;
    public Collider Trigger;

    bool Puffed;
    public float DeathTime = -1;
    public float LaunchTime = -1;
    public float LaunchFrame = -1;

    public int Damage = 1;

	public int FactionNumber = -1;


    // Use this for initialization
    void Start()
    {
        LaunchFrame = Time.frameCount;
        LaunchTime = Time.time;
        Collider.enabled = false;
        Trigger.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (DeathTime > 0 && Time.time > DeathTime)
        {
            Destroy(this.gameObject);
        }

        /// Avoids the snowball spawning into the collider and jumping up too fast.
        if (Collider.enabled == false && !Puffed)
        {
            // Colliders stay off for the first five frames so the ball does not start inside the
            // thrower and get shoved upward; a puffed ball keeps them off.
            if (Time.frameCount - LaunchFrame > 5)
            {
                Collider.enabled = true;
                Trigger.enabled = true;
            }
        }

        /// Prevents snowballs from living more than 5 seconds if they hit nothing.
        if (DeathTime < 0)
        {
            if (Time.time - LaunchTime > 5)
            {
                Puff();

                // Removal is delayed 3 seconds so the puff particles and impact sound can finish.
                DeathTime = Time.time + 3;
            }
        }
    }

    void OnCollisionEnter(Collision other)
    {
        if (!other.collider.isTrigger)
        {
            GetComponentInChildren<MeshRenderer>().enabled = false;

            Puff();

            DeathTime = Time.time + 3;

            if (other.gameObject.GetComponent<Soldier>() != null)
            {
				// Hits on the thrower's own faction still puff the ball but deal no damage.
				if (other.gameObject.GetComponent<Soldier>().CurrentFaction.FactionNumber != FactionNumber)
				{
					other.gameObject.GetComponent<Soldier>().TakeDamage(Damage);
				}
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {

    }

    private void Puff()
    {
        if (Puffed == false)
        {
            // Impact sound odds: 0.66 for the first, then 0.17 each for the other two.
            if (Random.value < 0.66f) { gameObject.transform.Find("SoundEffectImpact1").GetComponent<AudioSource>().Play(); }
            else
            {
                if (Random.value < 0.5f) { gameObject.transform.Find("SoundEffectImpact2").GetComponent<AudioSource>().Play(); }
                else { gameObject.transform.Find("SoundEffectImpact3").GetComponent<AudioSource>().Play(); }
            }
            GetComponentInChildren<MeshRenderer>().enabled = false;

            // The flag makes sound and particles play once, even if both the timeout and a
            // collision call Puff.
            Puffed = true;

            Particles.Emit(60);

            Collider.enabled = false;
            Trigger.enabled = false;
            transform.position = new Vector3(0, -1000, 0);
        }
    }

}
