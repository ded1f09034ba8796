/*
 * Plays queued star animations. Queue stores a list of star GameObjects and enables the component.
 * The next Update then plays the first star of each list in turn, repeating within that single
 * frame, until every list is emptied and removed, and finally disables itself.
 */
using UnityEngine;
using System.Collections;

public class MapScreenStarNotifier : MonoBehaviour 
{
	ArrayList m_StarLists = new ArrayList();
	public float m_SkipTime;
	
	public void Queue(ArrayList stars)
	{
		m_StarLists.Add(stars);
		enabled = true;
	}
	
	void Update()
	{
		while(m_StarLists.Count > 0)
		{
			ArrayList purgedItems = new ArrayList();
			for(int i=0; i<m_StarLists.Count; i++)
			{
				ArrayList starList = m_StarLists[i] as ArrayList;
				if(starList.Count > 0)
				{
					Animation starAnimation = (starList[0] as GameObject).animation;
					starAnimation.Play();
					starList.RemoveAt(0);
				}
				if(starList.Count == 0)
				{
					purgedItems.Add(i);
				}
			}
			if(purgedItems.Count > 0)
			{
				m_StarLists.RemoveAt((int)purgedItems[0]);
			}
		}
		enabled = false;
	}
}
