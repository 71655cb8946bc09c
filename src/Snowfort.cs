using UnityEngine;

public class Snowfort : MonoBehaviour
{

    public SnowfortSoldier AttachedSoldier;
    public cakeslice.Outline[] SnowblockOutlines;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void AnnounceIAmBuilt()
    {
        // AttachedSoldier must be assigned, or completing the build throws.
        AttachedSoldier.BuildAnimationComplete();
    }
}
