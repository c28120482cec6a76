/*
 * Fades a set of renderers in or out by changing only their alpha. FadeIn and FadeOut record a
 * start time and set a flag; Update turns the elapsed time into an opacity scaled by maxOpacity.
 * RestoreOriginalColors puts back the colours captured in Start.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class Fader : MonoBehaviour
{
	public Renderer[] fadableRenderers;
	public float fadeLength = 0.5f;
	public float maxOpacity = 0.25f;
	private Color[] originalColors;
	private bool isFadingIn = false;
	private bool isFadingOut = false;
	private float fadeStartTime = -1000;
	private bool isFadedIn = false;
	private bool isFadedOut = false;

	public virtual void Start()
	{
		this.originalColors = new Color[this.fadableRenderers.Length];
		for (int i = 0; (i < this.fadableRenderers.Length); ++i)
		{
			// The captured colours line up by index with fadableRenderers.
			this.originalColors[i] = this.fadableRenderers[i].material.color;
		}
	}

	public virtual void Update()
	{
		if ((this.isFadingIn || this.isFadingOut))
		{
			// Progress from 0 to 1: with fadeLength 0.5, after 0.25 s it is 0.5.
			float timePercentage = ((Time.time - this.fadeStartTime) / this.fadeLength);
			float intendedOpacity = 0f;
			if (this.isFadingIn)
			{
				intendedOpacity = timePercentage;
			}
			else
			{
				intendedOpacity = (1f - timePercentage);
			}
			// Once progress reaches 1, the fade ends and the finished flag for its direction is
			// set.
			if (!(timePercentage < 1))
			{
				if (this.isFadingIn)
				{
					this.isFadedIn = true;
					intendedOpacity = 1f;
				}
				else
				{
					this.isFadedOut = true;
					intendedOpacity = 0f;
				}
				this.isFadingIn = false;
				this.isFadingOut = false;
			}
			// The in-progress and the final opacity are both written.
			foreach (Renderer curRend in this.fadableRenderers)
			{
				// Keeps the material's current RGB and replaces only its alpha.
				Color originalColor = curRend.material.color;
				// Alpha is opacity times maxOpacity: halfway through a fade-in with maxOpacity
				// 0.25 gives 0.125.
				Color newColor = new Color(originalColor.r, originalColor.g, originalColor.b, (intendedOpacity * this.maxOpacity));
				curRend.material.color = newColor;
			}
		}
	}

	public virtual void FadeOut()
	{
		// Repeat calls are ignored during or after the same fade; starting a fade-out clears
		// isFadedIn so a later FadeIn can run.
		if ((this.isFadingOut || this.isFadedOut))
		{
			return;
		}
		this.fadeStartTime = Time.time;
		this.isFadingOut = true;
		this.isFadingIn = false;
		this.isFadedIn = false;
	}

	public virtual void FadeIn()
	{
		if ((this.isFadingIn || this.isFadedIn))
		{
			return;
		}
		this.fadeStartTime = Time.time;
		this.isFadingIn = true;
		this.isFadingOut = false;
		this.isFadedOut = false;
	}

	public virtual void RestoreOriginalColors()
	{
		for (int i = 0; (i < this.originalColors.Length); ++i)
		{
			this.fadableRenderers[i].material.color = this.originalColors[i];
		}
	}
}
