/*
 * On each SHOOT_SUCCESS raised while enabled, sets the attached Text to "Goal" and plays the
 * Animator's "Goal" state.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoalTextVFX : MonoBehaviour {

	private Animator animator;
	private Text text;

	void Awake ()
	{
		animator = GetComponent<Animator>();
		text = GetComponent<Text>();
	}

	void OnEnable ()
	{
		GameEvent.SHOOT_SUCCESS += OnGoal;
	}

	void OnDisable ()
	{
		GameEvent.SHOOT_SUCCESS -= OnGoal;
	}

	void OnGoal ()
	{
		text.text = "Goal";
		animator.Play("Goal");
	}
}
