/*
 * Shows tutorial overlays one at a time in response to game events, pauses the game while a step
 * waits for the player, and keeps the completed steps in a JSON save string held by GameSaveMgr.
 * Requests reach ShowTutorial through TUTORIAL_EVENT.TUTORIAL_SHOW, which queues steps that are
 * not already saved, queued or current. LateUpdate takes a step off the queue only when
 * currentStep is COUNT (idle) and runs the ShowTutorialStep coroutine. OnTouchToScreen dismisses
 * the step, restores time scale, records and saves it, and returns currentStep to COUNT so the
 * next queued step can show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// Each value is also an index into TutorialStep and tutorialAnim, so those arrays must be in
	/// enum order. COUNT means no step is active, and it equals the nine real steps that
	/// OnTouchToScreen compares with the saved count.
	/// </summary>
	[Serializable]
	public enum TUTORIAL_STEPS
	{
		PASSING, 
		FIRST_ENEMY, 
		BOTTLE_APPEAR, 
		SHOOTING, 
		ENEMY_SPRINTER, 
		ENEMY_MAGNET, 
		ENEMY_HEAVY, 
		NEW_SHOOTING_PART1, 
		NEW_SHOOTING_PART2, 
		COUNT
	}
		
	/// <summary>
	/// Steps already completed. Start loads them and Save writes them back.
	/// </summary>
	private TutorialSave myData;

	/// <summary>
	/// Steps waiting to be shown. ShowTutorial never enqueues a step twice.
	/// </summary>
	private Queue<TUTORIAL_STEPS> tutorialStepQueue;

	public GameObject[] TutorialStep;

	public GameObject TouchPanel;

	private Animator[] tutorialAnim;

	private TUTORIAL_STEPS currentStep;

	public bool IsCheatTuto;

	public bool EnableTutorialInEditor = false;

	/// <summary>
	/// While true, LateUpdate keeps Time.timeScale at zero.
	/// </summary>
	private bool isShowed;

	/// <summary>
	/// Seconds of play since NEW_SHOOTING_PART1 appeared. ShowTutorialStep resets it to zero.
	/// </summary>
	private float pauseTimer = 0.0F;



	public static TutorialManager Instance;

	private WaitForSecondsRealtime tutStepDelay;

	/// <summary>
	/// JsonUtility needs the Serializable attribute and a public field to round-trip this list.
	/// </summary>
	[Serializable]
	public class TutorialSave
	{
		public List<TUTORIAL_STEPS> tutorialStepList;

		public TutorialSave()
		{
			this.tutorialStepList = new List<TUTORIAL_STEPS>();
		}
	}

	private void Awake()
	{
		Instance = this;
		tutStepDelay = new WaitForSecondsRealtime(2);
	}

	private void LoadSave()
	{
		// An empty save string means no progress yet, so the list starts empty.
		if (string.IsNullOrEmpty(GameSaveMgr.Instance.TutorialSaveString))
		{
			myData = new TutorialSave();
		}
		else
		{
			myData = JsonUtility.FromJson<TutorialSave>(GameSaveMgr.Instance.TutorialSaveString);
		}
	}

	private void Start()
	{
		// COUNT marks the manager as idle so LateUpdate can dequeue the first request.
		currentStep = TUTORIAL_STEPS.COUNT;
        tutorialStepQueue = new Queue<TUTORIAL_STEPS>();
		tutorialAnim = new Animator[TutorialStep.Length];
		
        for (int i = 0; i < TutorialStep.Length; i++)
        {
            tutorialAnim[i] = TutorialStep[i].GetComponent<Animator>();
        }

		LoadSave();

		TUTORIAL_EVENT.TUTORIAL_SHOW += ShowTutorial;

		GameEvent.PASS_PHASE_START += CheckTutorialShow;
		GameEvent.SHOOT_PHASE_START += ShowShootingPhase1Tutorial;
        GameEvent.GK_START_JUMP += ShowShootingPhase2Tutorial;

        GameEvent.GAME_OVER += Save;
        // A failed pass phase or a return to home drops the visible step without recording it.
        GameEvent.PASS_PHASE_FAILED += Reset;
        GameEvent.SHOOT_PHASE_FAILED += OnShootingPhaseFailed;
        GameEvent.SHOOT_SUCCESS += OnShootingSuccess;

		UIEvent.UI_BACK_TO_HOME += () =>
		{
			TouchPanel.SetActive(false);
		};

		UIEvent.UI_BACK_TO_HOME += Reset;

	}

	public void ResetTuto()
	{
		myData.tutorialStepList.Clear();

	}

	/// <summary>
	/// PASSING is requested only when no step at all has been completed.
	/// </summary>
	private void CheckTutorialShow()
	{
		if (myData.tutorialStepList.Count == 0)
		{
			ShowFirstTutorial();
		}
	}


	public void HideAllStep()
	{
        for (int i = 0; i < TutorialStep.Length; i++)
        {
            TutorialStep[i].SetActive(false);
        }
	}


    public void ShowFirstTutorial()
    {
		HideAllStep();
		TUTORIAL_EVENT.TUTORIAL_SHOW(TUTORIAL_STEPS.PASSING);
    }

	/// <summary>
	/// A tap when no step is showing gives index 9, which is past the nine-element arrays, so the
	/// hide calls are skipped. The tracking value 1 marks a dismissal, where 0 marks a show.
	/// </summary>
	public void OnTouchToScreen()
	{
		int index = (int)currentStep;

		if (currentStep != TUTORIAL_STEPS.COUNT)
		{
			ActionExt.Raise(TrackingGameEvent.TRACKING_TUTORIAL_INTERACTION, 1, currentStep.ToString());
		}

        if (index < tutorialAnim.Length)
        {
            tutorialAnim[index].SetTrigger("Hide");
        }

		if (index < tutorialAnim.Length)
		{
			TutorialStep[index].SetActive(false);
		}

		TouchPanel.SetActive(false);

		isShowed = false;
		Time.timeScale = 1.0f;

		// Without forceAdd, the two shooting steps are not recorded here. Only OnShootingSuccess
		// records them.
		AddTutorialStepToSave(currentStep);

		// Remove the event that ShowTutorialStep attached as this step's dismiss trigger.
		if (currentStep == TUTORIAL_STEPS.NEW_SHOOTING_PART1)
		{
			GameEvent.INPUT_SHOOT -= OnTouchToScreen;
		}
		else if (currentStep == TUTORIAL_STEPS.PASSING)
		{
			GameEvent.PASS_FINISH -= OnTouchToScreen;
		}

		currentStep = TUTORIAL_STEPS.COUNT;

		Save();

		// Once all nine steps are saved, the object deactivates, so LateUpdate stops running.
		if (myData.tutorialStepList.Count == (int)TUTORIAL_STEPS.COUNT)
		{
			gameObject.SetActive(false);
		}

	}

	private void Save()
	{
		GameSaveMgr.Instance.TutorialSaveString = JsonUtility.ToJson(myData);
		GameSaveMgr.Instance.Save();
	}

	public void TriggerCheatTuto()
	{
		EnableTutorialInEditor = !EnableTutorialInEditor;
	}

	/// <summary>
	/// StopAllCoroutines cancels a pending two-second wait so the touch panel cannot appear after
	/// the reset.
	/// </summary>
	private void Reset()
	{
        StopAllCoroutines();
		HideAllStep();

		if (isShowed)
		{
			Time.timeScale = 1.0f;
		}

		isShowed = false;
		GameEvent.INPUT_SHOOT -= OnTouchToScreen;
		GameEvent.PASS_FINISH -= OnTouchToScreen;
		currentStep = TUTORIAL_STEPS.COUNT;
	}


	/// <summary>
	/// LateUpdate sets currentStep to step before starting this coroutine, so the branches below
	/// test the step being shown.
	/// </summary>
	private IEnumerator ShowTutorialStep(TUTORIAL_STEPS step)
	{
		int stepID = (int)step;
		TutorialStep[stepID].SetActive(true);

		tutorialAnim[stepID].SetTrigger("Show");

		isShowed = true;

        tutStepDelay.Reset();

		if (currentStep != TUTORIAL_STEPS.COUNT)
		{
			ActionExt.Raise(TrackingGameEvent.TRACKING_TUTORIAL_INTERACTION, 0, step.ToString());
		}

		if (currentStep == TUTORIAL_STEPS.NEW_SHOOTING_PART1)
        {
            GameEvent.INPUT_SHOOT += OnTouchToScreen;

			ActionExt.Raise(TUTORIAL_EVENT.TUTORIAL_HAND_NORMAL);

			pauseTimer = 0;

			ActionExt.Raise(GameEvent.SHOOTING_TUTORIAL);
        }
        else if (currentStep == TUTORIAL_STEPS.NEW_SHOOTING_PART2)
        {
            // NEW_SHOOTING_PART2 is shown here with no touch panel or input hook attached.
            yield break;
        }
        else if (currentStep == TUTORIAL_STEPS.PASSING)
        {
			GameEvent.PASS_FINISH += OnTouchToScreen;
			// PASSING does not pause the game. Finishing the pass dismisses it.
			isShowed = false;
        }
        else
        {
            // This is real time because LateUpdate has already set the time scale to zero.
            yield return new WaitForSecondsRealtime(2.0F);
            TouchPanel.SetActive(true);
        }
    }

	private void ShowTutorial(TUTORIAL_STEPS step)
	{
        
		if (!myData.tutorialStepList.Exists(x => x == step) &&
			!tutorialStepQueue.Contains(step) &&
		    currentStep != step)
        {
            
			tutorialStepQueue.Enqueue(step);
        }

	}


	/// <summary>
	/// The pause is applied again on every frame while a step is showing.
	/// </summary>
	void LateUpdate()
	{

		if (tutorialStepQueue.Count > 0 && currentStep == TUTORIAL_STEPS.COUNT)
		{
            currentStep = tutorialStepQueue.Dequeue();
			StartCoroutine(ShowTutorialStep(currentStep));
		}

		if (isShowed)
		{
			if (currentStep == TUTORIAL_STEPS.NEW_SHOOTING_PART1)
			{
				pauseTimer += Time.deltaTime;

				// At 60 fps, play runs for about 120 frames before the hand is highlighted and the
				// game freezes.
				if (pauseTimer < 2.0F)
				{
					return;
				}

                ActionExt.Raise(TUTORIAL_EVENT.TUTORIAL_HAND_HIGHLIGHT);
			}

			Time.timeScale = 0.0F;
		}

	}

    void ShowShootingPhase1Tutorial()
	{
        ActionExt.Raise(TUTORIAL_EVENT.TUTORIAL_SHOW, TUTORIAL_STEPS.NEW_SHOOTING_PART1);
	}

	void ShowShootingPhase2Tutorial()
	{
		ActionExt.Raise(TUTORIAL_EVENT.TUTORIAL_SHOW, TUTORIAL_STEPS.NEW_SHOOTING_PART2);
	}

	public void ClearTutorialStep(TUTORIAL_STEPS step)
	{
		myData.tutorialStepList.RemoveAll(x => x == step);
	}

	/// <summary>
	/// On the first loop and stage, clearing both shooting steps lets them be shown again on the
	/// next attempt.
	/// </summary>
	void OnShootingPhaseFailed()
	{
		if (StageManager.Instance.CurrentLoopID == 0 &&
		    StageManager.Instance.CurrentStageID == 0)
		{
            ClearTutorialStep(TUTORIAL_STEPS.NEW_SHOOTING_PART1);
			ClearTutorialStep(TUTORIAL_STEPS.NEW_SHOOTING_PART2);
		}
	}

	/// <summary>
	/// forceAdd bypasses the shooting-step exclusion. This only changes memory; the save happens on
	/// GAME_OVER or at the next dismissal.
	/// </summary>
	void OnShootingSuccess()
	{
		AddTutorialStepToSave(TutorialManager.TUTORIAL_STEPS.NEW_SHOOTING_PART1, true);
		AddTutorialStepToSave(TutorialManager.TUTORIAL_STEPS.NEW_SHOOTING_PART2, true);
	}

	public void AddTutorialStepToSave(TUTORIAL_STEPS step, bool forceAdd = false)
	{
		// A step that is already saved is never added twice.
		if (myData.tutorialStepList.Exists(x => x == step)) return;

        if (forceAdd)
        {
            myData.tutorialStepList.Add(step);
        }
        else
        {
            if (step != TUTORIAL_STEPS.NEW_SHOOTING_PART1 &&
                step != TUTORIAL_STEPS.NEW_SHOOTING_PART2)
            {
                myData.tutorialStepList.Add(step);
            }
        }
	}

    public bool IsInTutorial(TUTORIAL_STEPS step)
    {
        return currentStep == step;
    }
}
