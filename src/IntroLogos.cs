/*
 * Shows the first logo for up to two seconds, skippable by a key after half a second. It then
 * fades, swaps in the second GUI texture and shows it with the same skip rule, fades again and
 * requests the "EnterDemoLoop" sequence.
 */
using UnityEngine;
using System.Collections;

public class IntroLogos : MonoBehaviour {
	
	private const float kTitleScreenFinishTime = 2.0f;
	private const float kTitleMinScreenTime = 0.5f;

	
	public GameObject m_Ambrosia;
	public GameObject m_Gooball;
	
	
	private float m_Time;
	private void Awake(){
		StartCoroutine("CoroutineUpdate");
	}
		
	private IEnumerator CoroutineUpdate(){	
		
		while(m_Time <= kTitleScreenFinishTime){
			if(m_Time > kTitleMinScreenTime && Input.anyKey)break;
			m_Time += Time.deltaTime;
			yield return 0;
		}
		
		float t = Fadeout.Fade(new Color(0,0,0,0));
		
		yield return new WaitForSeconds(t);
		
		m_Ambrosia.guiTexture.enabled = false;
		m_Gooball.guiTexture.enabled = true;
		
		yield return new WaitForSeconds(t);
		
		m_Time = 0.0f;
		while(m_Time <= t){
			if(m_Time > kTitleMinScreenTime && Input.anyKey)break;
			m_Time += Time.deltaTime;
			yield return 0;
		}
			
		// Starts the sequence 0.3 seconds before the returned fade time has elapsed.
		yield return new WaitForSeconds(Fadeout.Fade(new Color(0,0,0,0)) - 0.3f);
		
		SequenceController.singleton.AttemptSequence("EnterDemoLoop",gameObject);	
	}
	
}
