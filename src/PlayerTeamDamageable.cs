/*
 * Forwards team damage, by SendMessage, to every TakeDamage method on this object, such as
 * PlayerController's.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class PlayerTeamDamageable : MonoBehaviour {
	public virtual void  Start (){
	}
	
	public virtual void  Update (){
	}
	
	// WARNING! SEND MESSAGE, NOT CALL!
	public virtual void PlayerTeamTakeDamage (int aDamage){
		gameObject.SendMessage( "TakeDamage", aDamage );
	}
}
