using UnityEngine;

/// <summary>
/// Watches the frame time (unscaled, averaged over WindowFrames frames) and steps the quality level down
/// while frames come slowly, and back up, no higher than the level the first one found, while they come fast.
/// </summary>
public class QualityAdaption : MonoBehaviour
{
	public int WindowFrames = 30;
	public float SlowFrameTime = 1f / 25f;
	public float FastFrameTime = 1f / 50f;

	// The level the first QualityAdaption found, kept as the ceiling for the whole run.
	private static int StartLevel = -1;
	private float FrameTimeSum;
	private int FrameCount;

	void Start()
	{
		if (StartLevel < 0)
		{
			StartLevel = QualitySettings.GetQualityLevel();
		}
	}

	void Update()
	{
		FrameTimeSum += Time.unscaledDeltaTime;
		if (++FrameCount < WindowFrames)
		{
			return;
		}

		float average = FrameTimeSum / FrameCount;
		FrameTimeSum = 0;
		FrameCount = 0;

		int level = QualitySettings.GetQualityLevel();
		if (average > SlowFrameTime && level > 0)
		{
			QualitySettings.SetQualityLevel(level - 1, true);
		}
		else if (average < FastFrameTime && level < StartLevel)
		{
			QualitySettings.SetQualityLevel(level + 1, true);
		}
	}
}
