using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A trigger box on a soldier ("LeftFeeler", "RightFeeler", "FrontFeeler") that keeps what is inside it:
/// other soldiers and obstacles. Faction clears TriggerList on each marching order; OnTriggerStay fills it
/// again.
/// </summary>
public class Feeler : MonoBehaviour
{
	public List<Collider> TriggerList;
	public bool DetectingSomething;
	public int BlockFrameCount;
	public GameObject BuildingDetected;

	private Soldier OwnSoldier;

	void Awake()
	{
		TriggerList = new List<Collider>();
		OwnSoldier = transform.parent.GetComponent<Soldier>();
	}

	public void PriorityUpdate()
	{
		TriggerList.RemoveAll(c => !Counts(c));

		DetectingSomething = TriggerList.Count > 0;
		BlockFrameCount = DetectingSomething ? BlockFrameCount + 1 : 0;

		BuildingDetected = null;
		foreach (Collider c in TriggerList)
		{
			for (Transform t = c.transform; t != null && BuildingDetected == null; t = t.parent)
			{
				if (t.GetComponent<Snowfort>() != null || t.GetComponent<Snowman>() != null)
				{
					BuildingDetected = t.gameObject;
				}
			}
		}
	}

	private bool Counts(Collider other)
	{
		if (other == null || !other.enabled || !other.gameObject.activeInHierarchy)
		{
			return false;
		}
		Soldier soldier = other.gameObject.GetComponent<Soldier>();
		if (soldier != null)
		{
			return soldier != OwnSoldier && !soldier.Dead;
		}
		return other.gameObject.layer == LayerMask.NameToLayer("Obstacles");
	}

	void OnTriggerEnter(Collider other)
	{
		if (!TriggerList.Contains(other) && Counts(other))
		{
			TriggerList.Add(other);
		}
	}

	void OnTriggerStay(Collider other)
	{
		OnTriggerEnter(other);
	}

	void OnTriggerExit(Collider other)
	{
		TriggerList.Remove(other);
	}
}
