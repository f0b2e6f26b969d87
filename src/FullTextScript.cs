/*
 * Plays the closing animation from its start, then after one second advances the event sequence
 * and destroys this text object.
 */
using System;
using DG.Tweening;
using UniRx;
using UnityEngine;

public class FullTextScript : MonoBehaviour
{
	public void OnNext()
	{
		Animator animator = GetComponent<Animator>();
		animator.Play("Anim_full_text_end", 0, 0.0f);
		Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(_ => 
		{
			GameObject.Find("Manager").GetComponent<EventManager>().AdvanceEvent();
			Destroy(gameObject);
		});
	}
}
