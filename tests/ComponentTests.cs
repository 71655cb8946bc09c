/*
 * Each test loads a scene with Load and advances it with Engine.Frame or Run. It then asserts on
 * the objects it finds by type. Some tests change the scene between loading and the first frame,
 * such as moving the snake's head, adding a segment or changing the benchmark's settings. Throw
 * sets up the level, straight-flying snowballs that the hit test needs.
 */
using System.Linq;
using ProBuilder2.Common;
using TMPro;
using UnityEngine;
using Xunit;

public class ComponentTests : Play
{
	[Fact]
	public void SnakeSegmentsTrailTheHead()
	{
		Load("Snake");
		Snake snake = Object.FindObjectOfType<Snake>();
		Vector3 start = snake.segments[0].position;
		// 120 steps of 0.1 move the head 12 units in z. The first segment must cover more than 5
		// of them yet stay behind the head, and the second segment must stay behind the first.
		for (int i = 0; i < 120; i++)
		{
			snake.head.position += new Vector3(0, 0, 0.1f);
			Engine.Frame();
		}
		Assert.True(snake.segments[0].position.z > start.z + 5);
		Assert.True(snake.segments[0].position.z < snake.head.position.z);
		Assert.True(snake.segments[1].position.z < snake.segments[0].position.z);

		// A segment added later gets its crumb and follows as well.
		Transform added = new GameObject("Segment5").transform;
		// The new segment starts 2 units behind the fourth. After 6 more units of head travel it
		// must gain over 2 in z and still trail that segment.
		added.position = snake.segments[3].position - new Vector3(0, 0, 2);
		snake.segments.Add(added);
		Vector3 addedStart = added.position;
		for (int i = 0; i < 60; i++)
		{
			snake.head.position += new Vector3(0, 0, 0.1f);
			Engine.Frame();
		}
		Assert.True(added.position.z > addedStart.z + 2);
		Assert.True(added.position.z < snake.segments[3].position.z);
	}

	[Fact]
	public void LetterboxingTurnsTheHorizontalFieldOfViewIntoTheVerticalOne()
	{
		Run(0.5f);
		Load("HighlightNearestFace");
		Run(2);
		// On the default 1920 by 1080 screen, V = 2·atan(tan(H/2)·1080/1920). For H = 120 degrees
		// that gives about 88.5, inside the accepted range.
		Assert.InRange(Camera.main.fieldOfView, 88.4f, 88.6f);
	}

	[Fact]
	public void SnowballPartsPassTheirHitToTheSnowball()
	{
		Load("1VSAI_OpenField");
		Run(0.5f);
		Faction player = Object.FindObjectOfType<GameManager>().Faction1;
		Faction enemy = player.EnemyFaction;
		Soldier target = enemy.Leader;
		int health = target.Health;
		Soldier own = player.Leader;
		int ownHealth = own.Health;

		// Both balls carry faction 1. The enemy leader loses one health and the player's leader
		// loses none. Each ball ends with its first MeshRenderer, on itself or a child, turned
		// off.
		Snowball ball = Throw(player.Leader.Prefab_Snowball, 1, target);
		Snowball ownBall = Throw(player.Leader.Prefab_Snowball, 1, own);
		Run(0.5f);
		Assert.Equal(health - 1, target.Health);
		Assert.False(ball.GetComponentInChildren<MeshRenderer>().enabled);
		Assert.Equal(ownHealth, own.Health);
		Assert.False(ownBall.GetComponentInChildren<MeshRenderer>().enabled);
	}

	static Snowball Throw(GameObject prefab, int faction, Soldier target)
	{
		GameObject go = Object.Instantiate(prefab);
		// With gravity off the ball flies level at 20 units a second, so it reaches the target's z
		// after 0.2 seconds, 5 units above the target.
		go.transform.position = target.transform.position + new Vector3(0, 5, -4);
		go.GetComponent<Rigidbody>().useGravity = false;
		go.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 20);
		Snowball ball = go.GetComponent<Snowball>();
		ball.FactionNumber = faction;
		return ball;
	}

	[Fact]
	public void NearestFaceTurnsBlueAndThePreviousOneWhiteAgain()
	{
		Load("HighlightNearestFace");
		Engine.Frame();
		pb_Object plane = Object.FindObjectOfType<pb_Object>();
		Assert.Equal(26 * 26, plane.faces.Length);
		Assert.Equal(4, plane.colors.Count(c => c == Color.blue));
		// The array is cloned so the later comparison sees the old colours, even if the component
		// writes into the same array.
		Color[] before = (Color[])plane.colors.Clone();
		Run(5);
		Assert.Equal(4, plane.colors.Count(c => c == Color.blue));
		Assert.NotEqual(before, plane.colors);
		Assert.True(plane.colors.Count(c => c == Color.white) >= 4);
	}

	[Fact]
	public void BenchmarkSpawnsItsLabelsWithEitherTextKind()
	{
		Load("Benchmark03");
		Engine.Frame();
		Assert.Equal(12, Object.FindObjectsOfType<TextMeshPro>().Count(t => t.text == "@"));

		// SpawnType and NumberOfNPC are set before any frame runs. Assert.Same then requires that
		// the labels share the benchmark's font and material rather than copies of them.
		Load("Benchmark03");
		TMPro.Examples.Benchmark03 bench = Object.FindObjectOfType<TMPro.Examples.Benchmark03>();
		bench.SpawnType = 1;
		bench.NumberOfNPC = 5;
		Engine.Frame();
		TextMesh[] labels = Object.FindObjectsOfType<TextMesh>();
		Assert.Equal(5, labels.Length);
		Assert.All(labels, l => Assert.Same(bench.TheFont, l.font));
		Assert.All(labels, l => Assert.Same(bench.TheFont.material, l.GetComponent<Renderer>().sharedMaterial));
	}
}
