/*
 * Checks every 2 seconds whether the particle system and its children are still alive. Once they
 * are done, it deactivates the object or destroys it, depending on OnlyDeactivate.
 */
using UnityEngine;
using System.Collections;


[RequireComponent (typeof (ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
	public bool OnlyDeactivate;
	
    IEnumerator CheckIfAlive ()
	{
		while(true)
		{
			yield return new WaitForSeconds(2.0f);
			if(!GetComponent<ParticleSystem>().IsAlive(true))
			{
				if(OnlyDeactivate)
				{
		            this.gameObject.SetActive(false);
				}
                else
                    GameObject.Destroy(this.gameObject);
				break;
			}
		}
	}
	
	void OnEnable()
	{
		// Deactivating the object stops this coroutine, so re-enabling it starts polling again.
		StartCoroutine("CheckIfAlive");	
	}
}
