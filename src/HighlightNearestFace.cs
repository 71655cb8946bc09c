using UnityEngine;
using UnityEngine.SceneManagement;
using ProBuilder2.Common;

public class HighlightNearestFace : MonoBehaviour
{
    private pb_Object target;
    private pb_Face nearest;
    public float travel = 50f;
    public float speed = 0.2f;

	// Use this for initialization
	void Start () {
        // Builds a square plane `travel` units on a side. Offsetting it by half of `travel` lines
        // it up with the 0..travel range that the Perlin walk in Update covers on X and Z.
        target = pb_ShapeGenerator.PlaneGenerator(travel, travel, 25, 25, Axis.Up, false);
        target.SetFaceMaterial(target.faces, pb_Constant.DefaultMaterial);
        target.transform.position = new Vector3(travel * .5f, 0f, travel * .5f);
        target.ToMesh();
        target.Refresh();

        // zoom out camera to frame object
        Camera cam = Camera.main;
        cam.transform.position = new Vector3(25f, 40f, 0f);
        cam.transform.localRotation = Quaternion.Euler(new Vector3(65f, 0f, 0f));
	}
	
	// Update is called once per frame
    void Update()
    {
		float scalar = Time.time*speed;
		Vector3 pos = new Vector3(Mathf.PerlinNoise(scalar, scalar) * travel, 2f, Mathf.PerlinNoise(scalar+1, scalar+1) * travel);
		transform.position = pos;

		if(target == null)
		{
			Debug.LogWarning("Missing the ProBuilder Mesh target!");
			return;
		}

		// Distances are taken in the plane's local space, because FaceCenter averages the mesh's
		// local vertex positions.
		Vector3 localPos = target.transform.InverseTransformPoint(transform.position);
		
		// Clear the now not nearest face color back to the default color.
		if(nearest != null)
			target.SetFaceColor(nearest, Color.white);
		
		// "Highlight" the nearest face.
		int			cnt		= target.faces.Length;
		float 		min 	= Mathf.Infinity;
		// Seeding with faces[0] requires the mesh to have at least one face.
		nearest 			= target.faces[0];

		for(int i = 0; i < cnt; i++)
		{
			float dist = Vector3.Distance(localPos, FaceCenter(target, target.faces[i]));
			if(dist < min)
			{
				min = dist;
				nearest = target.faces[i];
			}
		}

		target.SetFaceColor(nearest, Color.blue);
		// Colour changes only show once RefreshColors pushes them to the mesh.
		target.RefreshColors();
	}

	/**
	 * Calculate the very rough center of the points in the face to get a rough representation.	 
	 */
	Vector3 FaceCenter(pb_Object pb, pb_Face face)
	{
		Vector3[] verts = pb.vertices;
		Vector3 center = Vector3.zero;

		foreach(int i in face.distinctIndices)
		{
			center.x += verts[i].x;
			center.y += verts[i].y;
			center.z += verts[i].z;
		}
		
		// Plain mean of the distinct vertices; a quad with four distinct indices divides each
		// summed axis by 4.
		float count = face.distinctIndices.Length;
		center.x /= count;
		center.y /= count;
		center.z /= count;
		
		return center;
	}
}
