/*
 * A door that counts down watched enemies and slides away once none remain. Start registers the
 * door with each EnemyDeathNotifier. Each death runs EnemyDied, and when the count hits zero,
 * StartOpening sets the flag that Update uses to lower the door until it reaches openHeight and is
 * destroyed.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
using Boo.Lang;

[Serializable]
public class EnemyCounterDoor : MonoBehaviour
{
	public EnemyDeathNotifier[] enemiesToWatch;
	public TextMesh enemyCountText;
	public float doorHeight = 50;
	public float doorSpeed = 100;
	private int enemiesRemaining;
	private float openHeight;
	private bool isOpening = false;
	private AudioSource audioSource;

	public virtual void Start()
	{
		this.audioSource = ((AudioSource)(this.GetComponent(typeof(AudioSource))));
		// Open height lies doorHeight below the starting y, so the door opens downward.
		this.openHeight = (this.transform.position.y - this.doorHeight);
		this.enemiesRemaining = this.enemiesToWatch.Length;
		this.enemyCountText.text = RuntimeServices.op_Addition(string.Empty, this.enemiesRemaining);
		foreach (EnemyDeathNotifier curNotifier in this.enemiesToWatch)
		{
			// Each notifier needs this link, or its enemy's death is not counted.
			curNotifier.notifiedDoor = this;
		}
	}

	public virtual void Update()
	{
		if (this.isOpening)
		{
			// At doorSpeed 100 and 50 units of travel, the door needs about half a second to open.
			if (((transform.position).y > this.openHeight))
			{
				float nextYPos = ((transform.position).y - (this.doorSpeed * Time.deltaTime));
				Vector3 tempPos = transform.position;
				tempPos.y = nextYPos;
				transform.position = tempPos;
			}
			else
			{
				Destroy(this.gameObject);
			}
		}
	}

	public virtual IEnumerator EnemyDied()
	{
		this.enemiesRemaining--;
		this.enemyCountText.text = RuntimeServices.op_Addition(string.Empty, this.enemiesRemaining);
		// Only the exact step to zero opens the door; further notifications take the count below
		// zero without reopening.
		if ((this.enemiesRemaining == 0))
		{
			// Waits one second before the door starts to open.
			yield return new WaitForSeconds(1);
			this.StartOpening();
		}
	}

	public virtual void StartOpening()
	{
		this.audioSource.Play();
		this.enemyCountText.text = string.Empty;
		this.isOpening = true;
	}
}
