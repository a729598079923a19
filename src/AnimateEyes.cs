/*
 * Swaps an object whose sprite name contains "item" to its "_1" variant and back while its y lies
 * strictly between -3.6 and 3.6. Update starts eyeAnimation once per entry into that band, and
 * isPlayed blocks restarts until y rises above 3.6.
 */
using UnityEngine;
using System.Collections;

public class AnimateEyes : MonoBehaviour {
	private bool isPlayed;
	// Use this for initialization
	void Start () {
	}


	public IEnumerator eyeAnimation() {
		if(transform.position.y > -3.6f)
		{
			if(transform.position.y < 3.6f)
			{
				yield return new WaitForSeconds (Random.Range (0.1f, 2));	
				if( transform.GetComponent <SpriteRenderer > ().sprite.name.Contains("item"))
				{
					// Reads the one character at index 5, so "item_3" gives 3, which builds both
					// resource paths below.
					int ImgId=int.Parse( transform.GetComponent <SpriteRenderer > ().sprite.name.Substring(5,1)); 
					transform.GetComponent <SpriteRenderer > ().sprite = Resources.Load<Sprite>("Fruit/item_"+ImgId+"_1");
					yield return new WaitForSeconds (Random.Range (0.5f, 1.5f));		
					transform.GetComponent <SpriteRenderer > ().sprite = Resources.Load<Sprite>("Fruit/item_"+ImgId);
				}
			
				
			}
		}
		
	}
	// Update is called once per frame
	void Update () {
		if(!isPlayed)
		{
			if(transform.position.y > -3.6f)
			{
				if(transform.position.y < 3.6f)
				{
					if(transform.GetComponent <SpriteRenderer > ().sprite.name.Contains("item"))
					{
						
						isPlayed=true;
						StartCoroutine("eyeAnimation");
					}
				
					
				}
			}
		}
		else
		{
			if(transform.position.y > 3.6f)
			{
				isPlayed=false;
				// Stopping by name works because the coroutine was started by its string name.
				StopCoroutine("eyeAnimation");
			}
		}
		
		
	}
}
