using UnityEngine;

/// <summary>
/// Lists the levels of a practice world (scene 1) or the unlocked chapters of an adventure (scene
/// 2) as entries made from m_EntryPrefab, and starts the one that is chosen.
/// </summary>
public class MapScreen : MonoBehaviour
{
	public static MapScreen singleton;
	
	public MapScreenState.Mode m_Mode;
	public GameObject m_EntryPrefab;
	public float m_EntrySpacing = 0.5f;
	
	ChapterItem m_LastEntry = null;
	ChapterItem m_FirstSelectable = null;
	int m_EntryCount = 0;
	
	MapScreen()
	{
		singleton = this;
	}
	
	void Start()
	{
		// The practice list waits for SelectPracticeLevel; the chapter list builds itself.
		if (m_Mode == MapScreenState.Mode.adventure)
		{
			for (int chapter = 0; chapter <= MapInfo.LastUnlockedChapter(); chapter++)
			{
				AddEntry(MapInfo.GetChapterTitle(chapter), chapter, true);
			}
			FocusFirst();
		}
	}
	
	public void SelectPracticeLevel(Level.World world, PlayerState playerState)
	{
		m_Mode = MapScreenState.Mode.practice;
		foreach (Level level in MapInfo.levels)
		{
			if (level == null || level.world != world)
				continue;
			
			if (MyApplication.isEditor || playerState.IsLevelPlayed(level.index))
				level.state = Level.State.selectable;
			else
				level.state = Level.State.inaccessible;
			
			AddEntry(level.title, level.index, level.state == Level.State.selectable);
		}
		FocusFirst();
	}
	
	void AddEntry(string title, int value, bool selectable)
	{
		GameObject entry = (GameObject)Instantiate(m_EntryPrefab);
		entry.transform.parent = transform;
		entry.transform.localPosition = new Vector3(0, -m_EntryCount * m_EntrySpacing, 0);
		m_EntryCount++;
		(entry.GetComponentInChildren(typeof(TextMesh)) as TextMesh).text = title;
		
		ChapterItem item = entry.GetComponent(typeof(ChapterItem)) as ChapterItem;
		item.target = gameObject;
		item.type = MouseClickable.Type.Int;
		item.m_Int = value;
		
		// Only selectable entries are linked and can be pointed at, so the inaccessible ones are
		// shown but never take the focus.
		if (!selectable)
		{
			Destroy(entry.collider);
			return;
		}
		if (m_LastEntry != null)
		{
			m_LastEntry.down = entry;
			item.up = m_LastEntry.gameObject;
		}
		m_LastEntry = item;
		if (m_FirstSelectable == null)
			m_FirstSelectable = item;
	}
	
	void FocusFirst()
	{
		if (m_FirstSelectable != null)
			m_FirstSelectable.Enter();
	}
	
	void Clicked(int value)
	{
		if (m_Mode == MapScreenState.Mode.practice)
		{
			Level level = MapInfo.LevelWithIndex(value);
			if (level.state != Level.State.selectable)
				return;
			SequenceController.singleton.AttemptSequence("MapScreenDidSelectLevel", gameObject, level.index);
		}
		else
		{
			PlayerState.singleton.currentChapter = value;
			SequenceController.singleton.AttemptSequence("StartChapter", gameObject);
		}
	}
	
	void Update()
	{
		if (Input.GetKeyDown("escape"))
		{
			if (m_Mode == MapScreenState.Mode.practice)
				SequenceController.singleton.AttemptSequence("BackToPracticeWorldSelection", gameObject);
			else
				SequenceController.singleton.AttemptSequence("BackToMainMenu", gameObject);
		}
	}
}
