/*
 * Applies dress-up choices to the boy and girl babies and copies the result for the next scene.
 * Each public Change method receives the tapped icon button and hands it to FlyIcon. FlyIcon flies
 * a clone of the icon to the matching body spot, then passes the item index taken from the button
 * name to the baby's change method and plays that part's particles and a sound. A tap may also
 * trigger a reaction animation and voice from an idle baby. Save clones both babies into
 * GameManager so they persist across scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class DressupViewController : MonoBehaviour {

	public BodyPart boy;
	public BodyPart girl;

	// boy
	public Transform boyClothPos;
	public Transform boyShoePos;
	public Transform boyHipPos;

	// girl
	public Transform girlClothPos;
	public Transform girlShoePos;
	public Transform girlHipPos;

	public Transform boyParticles;
	public Transform girlParticls;

	void Start () 
	{
		
	}

	public void ChangeBoyCoth(GameObject go)
	{		
		// Boy change methods take only the index, so they go in the first callback slot.
		FlyIcon (go, boyClothPos.position, boy.ChangeBoyCloth, null, boyParticles.FindChild("ClothParticle").GetComponent<ParticleSystem>());
		BoyPlayAnim ();
	}

	public void ChangeBoyShoe(GameObject go)
	{
		FlyIcon (go, boyShoePos.position, boy.ChangeBoyShoe, null, boyParticles.FindChild("ShoeParticle").GetComponent<ParticleSystem>());
		BoyPlayAnim ();
	}
		
	public void ChangeBoyOnepiece(GameObject go)
	{
		FlyIcon (go, boyClothPos.position, boy.ChangeBoyOnepiece, null, boyParticles.FindChild("OnePieceParticle").GetComponent<ParticleSystem>());
		BoyPlayAnim ();
	}

	public void ChangeBoyHip(GameObject go)
	{
		FlyIcon (go, boyHipPos.position, boy.ChangeBoyHip, null, boyParticles.FindChild("PantParticle").GetComponent<ParticleSystem>());
		BoyPlayAnim ();
	}

	public void ChangeGirlCoth(GameObject go)
	{		
		// The girl's cloth and hip methods take an extra bool and go in the second slot, which
		// FlyIcon calls with true; her shoe and onepiece methods go in the first.
		FlyIcon (go, girlClothPos.position, null, girl.ChangeGirlCloth, girlParticls.FindChild("ClothParticle").GetComponent<ParticleSystem>());
		GirlPlayAnim ();
	}

	public void ChangeGirlShoe(GameObject go)
	{
		FlyIcon (go, girlShoePos.position, girl.ChangeGirlShoe, null, girlParticls.FindChild("ShoeParticle").GetComponent<ParticleSystem>());
		GirlPlayAnim ();
	}

	public void ChangeGirlOnepiece(GameObject go)
	{
		FlyIcon (go, girlClothPos.position, girl.ChangeGirlOnepiece, null, girlParticls.FindChild("OnePieceParticle").GetComponent<ParticleSystem>());
		GirlPlayAnim ();
	}

	public void ChangeGirlHip(GameObject go)
	{
		FlyIcon (go, girlHipPos.position, null, girl.ChangeGirlHip, girlParticls.FindChild("PantParticle").GetComponent<ParticleSystem>());
		GirlPlayAnim ();
	}

	void BoyPlayAnim()
	{
		Animator animator = boy.GetComponentInChildren<Animator> ();
		string[] animNames = new string[]{ "dressup_1", "dressup_unhappy", "dressup_happy" };
		// A reaction starts only from the idle breath state, so a reaction already playing is not
		// restarted. Roughly 60% of taps (value up to 0.6) get the plain animation and a random
		// sound, 20% (above 0.8) get the unhappy one with an angry voice, and 20% (0.6 to 0.8) get
		// the happy one with a laugh. Range(1, 4) picks clip 1, 2 or 3.
		if (animator.GetCurrentAnimatorStateInfo (0).IsName ("boybaby_breath")) {
			float value = UnityEngine.Random.value;	
			int index = 0;
			if (value > 0.8f) {
				index = 1;
			} else if (value > 0.6f) {
				index = 2;
			}

			if (index == 0) {
				GamePageManager.gamePageInstance.PlayRandomSound ();
			} else if (index == 1) {
				GamePageManager.gamePageInstance.PlayAudio ("Voices/Baby angry " + UnityEngine.Random.Range(1, 4), true);
			} else if (index == 2) {
				GamePageManager.gamePageInstance.PlayAudio ("Voices/laughing_" + UnityEngine.Random.Range(1, 4), true);
			} 

			animator.Play (animNames [index]);
		}
	}

	void GirlPlayAnim()
	{
		Animator animator = girl.GetComponentInChildren<Animator> ();
		string[] animNames = new string[]{ "dressup_1", "dressup_unhappy", "dressup_happy" };
		// Same odds and clips as BoyPlayAnim, checked against the girl's breath state.
		if (animator.GetCurrentAnimatorStateInfo (0).IsName ("girlbaby_breath")) {
			float value = UnityEngine.Random.value;	
			int index = 0;
			if (value > 0.8f) {
				index = 1;
			} else if (value > 0.6f) {
				index = 2;
			}		

			if (index == 0) {
				GamePageManager.gamePageInstance.PlayRandomSound ();
			} else if (index == 1) {
				GamePageManager.gamePageInstance.PlayAudio ("Voices/Baby angry " + UnityEngine.Random.Range(1, 4), true);
			} else if (index == 2) {
				GamePageManager.gamePageInstance.PlayAudio ("Voices/laughing_" + UnityEngine.Random.Range(1, 4), true);
			} 

			animator.Play (animNames [index]);
		}
	}

	void FlyIcon(GameObject go, Vector3 target, Action<string> call = null, Action<string, bool> call2 = null, ParticleSystem particle = null)
	{
		// The index is everything after the first underscore, so Item_12 gives 12. A name with no
		// underscore yields the whole name, since IndexOf returns -1 and the substring starts at
		// 0.
		string index = go.name.Substring ( go.name.IndexOf("_") + 1);

		Transform icon = Instantiate (go.transform.FindChild ("Icon"));
		icon.SetParent (DressupManager.Instance.uiController.transform);
		icon.localScale = Vector3.one;

		icon.position = go.transform.position;
		// The clone is parented to the UI controller at the button's position and moved to first
		// sibling, so it draws beneath the other UI there.
		icon.SetAsFirstSibling ();

		// After the 0.6 s flight, each non-null callback gets the index, the clone is removed, and
		// the particle plays if one was given.
		icon.DOMove (target, 0.6f).OnComplete (() => {
			if(call != null)
				call(index);
			if(call2 != null)
				call2(index, true);
			
			Destroy(icon.gameObject);

			if(particle)
				particle.Play ();

			GamePageManager.gamePageInstance.PlayRandomSoundEffect ();
		});
	}

	public IEnumerator Save()
	{
		// Earlier saved copies are destroyed first, so GameManager holds at most one boy and one
		// girl.
		if(GameManager.Instance.savedBoy)
			Destroy (GameManager.Instance.savedBoy);
		if(GameManager.Instance.savedGirl)
			Destroy (GameManager.Instance.savedGirl);

		// save boy
		GameObject newBoy = Instantiate (boy.gameObject);
		// Copies are parked at (3000, 3000), away from the view, marked to survive scene loads and
		// set to their breath state.
		newBoy.transform.position = new Vector3(3000, 3000, 0);
		GameManager.Instance.savedBoy = newBoy;
		DontDestroyOnLoad (newBoy);
		newBoy.GetComponentInChildren<Animator> ().Play ("boybaby_breath");

		// save girl
		GameObject newGirl = Instantiate (girl.gameObject);
		newGirl.transform.position = new Vector3(3000, 3000, 0);
		GameManager.Instance.savedGirl = newGirl;
		DontDestroyOnLoad (newGirl);
		newGirl.GetComponentInChildren<Animator> ().Play ("girlbaby_breath");

		// They stay active for 0.1 s with that state playing before being hidden.
		yield return new WaitForSeconds (0.1f);

		newBoy.SetActive (false);
		newGirl.SetActive (false);
	}
}
