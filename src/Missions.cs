/*
 * Marks mission goals done, three to a group, as run counters reach them. Each frame Update takes
 * the group that GetFirstMissionInGroup picks and compares each of its unfinished missions with
 * the counter its key names. It records completions through GameData, and only in a frame where
 * one finished does it save to disk and refresh the mission GUI. Nothing here raises the counters;
 * they are public fields that ResetMissionAttributes clears in part and ResetMissions clears along
 * with every done flag. Each finished group adds one to the score multiplier.
 */
using UnityEngine;
using I2.Loc;

[System.Serializable]
public class MissionData
{
	public string key;
	public float goal;
	public string description;
}

public class Missions : MonoBehaviour
{
	const int missionsInGroup = 3;

	//KEYS: DISTANCE (one race), TOTAL_DISTANCE, USE_MAGIC_BOX, USE_IMPULSE, USE_SHIELD, USE_FULLMULTIPLY
	public MissionData[] missions;

	//COUNTERS
	public float distance;
	public float totalDistance;
	public int totalMagicBoxes;
	public int totalImpulses;
	public int totalShields;
	public int totalFullMultiplys;

	public static Missions instance;

	void Awake()
	{
		instance = this;
		if (missions == null)
			missions = new MissionData[0];
	}

	void Start()
	{
		GameData.LoadMissionsAttributes();
	}

	void Update()
	{
		int first = GetFirstMissionInGroup();
		bool completed = false;
		for (int i = first; i < first + missionsInGroup && i < missions.Length; i++)
		{
			if (!IsMissionDone(i) && GetMissionProgress(i) >= missions[i].goal)
			{
				GameData.SaveMissionDone(i, true);
				completed = true;
			}
		}

		if (completed)
		{
			GameData.SaveMissionsAttributes();
			GameData.SaveToDisk();
			if (GUIControllerGP.instance != null)
				GUIControllerGP.instance.UpdateMissions();
		}
	}

	public LanguageSource GetLanguageSource()
	{
		return LocalizationManager.Sources[0];
	}

	public bool IsMissionDone(int index)
	{
		return GameData.LoadMissionDone(index);
	}

	public float GetMissionProgress(int index)
	{
		// A key outside these six gives 0, so such a mission finishes only if its goal is 0 or
		// less.
		switch (missions[index].key)
		{
			case "DISTANCE": return distance;
			case "TOTAL_DISTANCE": return totalDistance;
			case "USE_MAGIC_BOX": return totalMagicBoxes;
			case "USE_IMPULSE": return totalImpulses;
			case "USE_SHIELD": return totalShields;
			case "USE_FULLMULTIPLY": return totalFullMultiplys;
		}
		return 0f;
	}

	bool IsGroupDone(int first)
	{
		for (int i = first; i < first + missionsInGroup && i < missions.Length; i++)
		{
			if (!IsMissionDone(i))
				return false;
		}
		return true;
	}

	//FIRST GROUP WITH A MISSION NOT DONE, THE LAST ONE WHEN ALL ARE DONE
	public int GetFirstMissionInGroup()
	{
		int first = 0;
		// The loop never tests the last group. With 9 missions it checks groups 0 and 3, and if
		// both are done it stops at 6 whether or not 6 is done; with 3 or fewer missions it
		// returns 0 at once.
		for (; first + missionsInGroup < missions.Length; first += missionsInGroup)
		{
			if (!IsGroupDone(first))
				break;
		}
		return first;
	}

	public bool IsMissionKeyActive(string key)
	{
		int first = GetFirstMissionInGroup();
		for (int i = first; i < first + missionsInGroup && i < missions.Length; i++)
		{
			if (!IsMissionDone(i) && missions[i].key == key)
				return true;
		}
		return false;
	}

	public float GetScoreMultiplyReward()
	{
		int groupsDone = 0;
		for (int first = 0; first < missions.Length; first += missionsInGroup)
		{
			if (IsGroupDone(first))
				groupsDone++;
		}
		return 1f + groupsDone;
	}

	public void ResetMissionAttributes()
	{
		distance = 0f;
	}

	public void ResetMissions()
	{
		for (int i = 0; i < missions.Length; i++)
			GameData.SaveMissionDone(i, false);
		distance = 0f;
		totalDistance = 0f;
		totalMagicBoxes = 0;
		totalImpulses = 0;
		totalShields = 0;
		totalFullMultiplys = 0;
		GameData.SaveMissionsAttributes();
		GameData.SaveToDisk();
	}
}
