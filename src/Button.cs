/*
 * A one-shot floor button that a kitten or the player presses by entering its trigger. The button
 * plays a sound, recolours itself and starts every linked TriggeredMover.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class Button : MonoBehaviour
{
	public Renderer buttonRenderer;
	public Color activatedColor;
	public TriggeredMover[] triggeredMovers;
	private AudioSource audioSource;
	private bool isActive = false;

	public virtual void Start()
	{
		this.audioSource = ((AudioSource)(this.GetComponent(typeof(AudioSource))));
	}

	public virtual void Update()
	{
	}

	public virtual void OnTriggerEnter( Collider aCollider )
	{
		// isActive is never cleared, so later entries do nothing.
		if (!this.isActive)
		{
			if ((((Kitten)(aCollider.GetComponent(typeof(Kitten)))) || ((PlayerController)(aCollider.GetComponent(typeof(PlayerController))))))
			{
				this.audioSource.Play();
				this.isActive = true;
				this.buttonRenderer.material.color = this.activatedColor;
				foreach (TriggeredMover currentMover in this.triggeredMovers)
				{
					// Each mover's coroutine runs on the mover itself, not on the button.
					currentMover.StartCoroutine(currentMover.TriggerMover());
				}
			}
		}
	}
}
