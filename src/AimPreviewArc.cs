/*
 * Draws a dotted preview of a throw's path. Start spawns a fixed pool of dots, hidden at zero
 * scale. ActivateForKitten shows the dots and records the kitten's mass, and
 * UpdateForThrowVelocity places them along a gravity-and-drag curve starting from
 * startingTransform. Deactivate hides the dots and clears the cached velocity and position, so the
 * next update after reactivation always redraws.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class AimPreviewArc : MonoBehaviour
{
	public GameObject aimDotObject;
	public int dotCount = 8;
	public float dotSize = 1f;
	public float gravityFactor = 20;
	public float dragFactor = 3;
	public float kittenWeightEffectFactor = 2.0f;
	public float timeBetweenDots = 0.1f;
	public Transform startingTransform;
	private float kittenWeight = 0;
	private bool isActive = false;
	private GameObject[] aimDots;
	private Vector3 lastUpdateVelocity;
	private Vector3 lastUpdatePosition;

	public virtual void Start()
	{
		// Dots are created once and only rescaled afterwards; a zero scale is how they are hidden.
		this.aimDots = new GameObject[this.dotCount];
		for (int i = 0; (i < this.dotCount); ++i)
		{
			this.aimDots[i] = ((GameObject)(Instantiate(this.aimDotObject, this.transform.position, Quaternion.identity)));
			this.aimDots[i].transform.localScale = new Vector3(0, 0, 0);
		}
	}

	public virtual void Update()
	{
	}

	public virtual void ActivateForKitten( Kitten aKitten )
	{
		this.kittenWeight = aKitten.rigidbody.mass;
		if (!this.isActive)
		{
			this.isActive = true;
			for (int i = 0; (i < this.dotCount); ++i)
			{
				this.aimDots[i].transform.localScale = new Vector3(this.dotSize, this.dotSize, this.dotSize);
			}
		}
	}

	public virtual void Deactivate()
	{
		if (this.isActive)
		{
			this.isActive = false;
			this.kittenWeight = 0;
			this.lastUpdateVelocity = Vector3.zero;
			this.lastUpdatePosition = Vector3.zero;
			for (int i = 0; (i < this.dotCount); ++i)
			{
				this.aimDots[i].transform.localScale = new Vector3(0, 0, 0);
			}
		}
	}

	public virtual void UpdateForThrowVelocity( Vector3 aVelocity )
	{
		if (this.isActive)
		{
			// Redraws only when the velocity or this object's position has moved at least 0.1
			// since the last redraw.
			if (Vector3.Distance(aVelocity, this.lastUpdateVelocity) >= 0.1f || Vector3.Distance(this.transform.position, this.lastUpdatePosition) >= 0.1f)
			{
				this.lastUpdateVelocity = aVelocity;
				this.lastUpdatePosition = this.transform.position;
				for (int i = 0; (i < this.dotCount); ++i)
				{
					float time = ((i + 1) * this.timeBetweenDots);
					float effectOfWeight = 1.0f;
					// A mass above 1 steepens the fall: mass 1.5 with factor 2 gives 1 + 0.5 * 2 =
					// 2, which doubles the gravity term.
					if (this.kittenWeight > 1.0f)
					{
						effectOfWeight = (1.0f + ((this.kittenWeight - 1.0f) * this.kittenWeightEffectFactor));
					}
					// Worked example for dot 0 (t = 0.1), velocity (10, 5), gravityFactor 20 and
					// weight effect 1: y = 0.5 - 0.1 = 0.4, and x starts at 1.
					float yPos = ((aVelocity.y * time) - ((((0.5f * this.gravityFactor) * time) * time) * effectOfWeight));
					float xPos = (aVelocity.x * time);
					float normX = aVelocity.normalized.x;
					// normX is floored at 0.2, so the drag term stays positive even for leftward
					// or straight-up throws.
					if (normX < 0.2f)
					{
						normX = 0.2f;
					}
					float dragOffset = ((((0.5f * this.dragFactor) * normX) * time) * time);
					// For positive x, drag pulls x back toward zero only while x still exceeds the
					// drag; for zero or negative x, the drag is added only while x lies below its
					// negative.
					if (xPos > 0)
					{
						if (xPos > dragOffset)
						{
							xPos = (xPos - dragOffset);
						}
					}
					else
					{
						if (xPos < -dragOffset)
						{
							xPos = (xPos + dragOffset);
						}
					}
					Vector3 nextDotPos = (new Vector3(xPos, yPos, 0) + this.startingTransform.position);
					this.aimDots[i].transform.position = nextDotPos;
				}
			}
		}
	}
}
