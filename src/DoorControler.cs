/*
 * Drives a door from the wave state. Each physics step opens it once when a wave starts and closes
 * it once when the wave ends, and canOpen keeps either call from repeating.
 */
using UnityEngine;

public class DoorControler : MonoBehaviour
{
	public GameObject eField;
	public Renderer doorHolder;

	protected Animator anim;
	private bool canOpen = true;
	private WaveHandler wHandler;

	void Start()
	{
		wHandler = GameObject.FindGameObjectWithTag("WaveHandler").GetComponent<WaveHandler>();
		anim = gameObject.GetComponent<Animator>();
	
		Color newCor = doorHolder.material.GetColor("_TintColor");
		newCor.a = 1f;
		doorHolder.material.SetColor("_TintColor", newCor);
	}

	void FixedUpdate(){
		if(wHandler != null){
			if(canOpen == true && wHandler.WaveStarted == true){
				OpenDoor();
			}
			else if(canOpen == false && wHandler.WaveStarted == false){
				CloseDoor();
			}
		}
	}

	public void OpenDoor()
	{
		canOpen = false;
		eField.SetActive(false);
		anim.SetBool("opening", true);
		// The field comes back 2.5 s after opening starts; CloseDoor also turns the field off.
		Invoke("ActivateField", 2.5f);
	}

	public void CloseDoor()
	{
		canOpen = true;
		eField.SetActive(false);
		anim.SetBool("opening", false);	
	}

	private void ActivateField()
	{
		eField.SetActive(true);
	}
}
