using UnityEngine;
using System.Collections.Generic;

public class Snake : MonoBehaviour {
	public Transform head;
	public List<Transform> segments;
	private List<Vector3> breadcrumbs;
	public float segmentSpacing;

	// Use this for initialization
	void Start()
	{
		breadcrumbs = new List<Vector3>();

	}
	
	// Update is called once per frame
	void Update()
	{
		if (head != null)
		{
			// Rebuilds the trail from the head followed by each segment, so crumb i+1 starts at
			// segment i's position; again whenever a segment is added, as each needs its crumb.
			if (breadcrumbs.Count < segments.Count + 1)
			{
				breadcrumbs = new List<Vector3>();
				breadcrumbs.Add(head.position);
				for (int i = 0; i < segments.Count; i++)
				{
					breadcrumbs.Add(segments[i].position);
				}
			}
		}


		if (head != null)
		{
			//Breadcrumbs management

			float distToNext = (head.position - breadcrumbs[0]).magnitude;
			if (distToNext >= segmentSpacing)
			{
				// The new crumb lies one spacing on from the last, toward the head, so the head
				// stays the leftover ahead of it.
				Vector3 crumb = breadcrumbs[0] + (head.position - breadcrumbs[0]).normalized * segmentSpacing;
				breadcrumbs.RemoveAt(breadcrumbs.Count-1);
				breadcrumbs.Insert(0, crumb);
				// Keeps the leftover past one spacing; with spacing 1 and a move of 2.3 this
				// leaves 0.3. Only one crumb is inserted per frame.
				distToNext = distToNext % segmentSpacing;
			}

			/// At least 1 segment.
			if (distToNext != 0 && breadcrumbs.Count > 1 && segments.Count > 0)
			{
				Vector3 newPos =  Vector3.Lerp(breadcrumbs[1], breadcrumbs[0], distToNext / segmentSpacing);
				segments[0].position = newPos;
				segments[0].rotation = Quaternion.Slerp(Quaternion.LookRotation(breadcrumbs[0] - breadcrumbs[1]), Quaternion.LookRotation(head.position - breadcrumbs[0]), distToNext / segmentSpacing);

				for (int i = 1; i < segments.Count; i++)
				{
					// Reads crumb i+1, so the trail must hold one more crumb than there are
					// segments.
					newPos = Vector3.Lerp(breadcrumbs[i + 1], breadcrumbs[i], distToNext / segmentSpacing);
					segments[i].position = newPos;
					segments[i].rotation = Quaternion.Slerp(Quaternion.LookRotation(breadcrumbs[i] - breadcrumbs[i + 1]), Quaternion.LookRotation(breadcrumbs[i - 1] - breadcrumbs[i]), distToNext / segmentSpacing);
				
				}
			}
		}
	}
}
