/*
 * On wake, instantiates the particle prefab for the current world under this object at zero local
 * offset, unless the ParticleFX preference is 0 (the default is 1). A world without a case, or one
 * whose prefab is unassigned, spawns nothing.
 */
using UnityEngine;

public class WorldDependantInstancer : MonoBehaviour
{
	public GameObject m_NewMexico, m_Underwater, m_Monster, m_Montezuma, m_Ancient, m_ScreamPark;
	
	void Awake ()
	{
		if (PlayerPrefs.GetInt ("ParticleFX", 1) == 0)
			return;

		Level.World world = MapInfo.GetWorld ();
		GameObject prefab = null;
		switch (world)
		{
			case Level.World.underwater:
				prefab = m_Underwater;
			break;
			case Level.World.newmexico:
				prefab = m_NewMexico;
			break;
			case Level.World.montezuma:
				prefab = m_Montezuma;
			break;
			case Level.World.screampark:
				prefab = m_ScreamPark;
			break;
			case Level.World.themonster:
				prefab = m_Monster;
			break;
			case Level.World.ancient:
				prefab = m_Ancient;
			break;
		}

		if (prefab != null)
		{
			GameObject particles =  (GameObject)Instantiate (prefab);
			particles.transform.parent = transform;
			particles.transform.localPosition = new Vector3(0, 0, 0);
		}
	}
}
