/*
 * Shows a between-stage screen styled by the current stage's LevelUI entry, then hides itself
 * after showingTime seconds and raises BEGIN_STAGE. ShowTransitionScreen fills the cup and level
 * text, the colours and the banner, and enables that entry's extra objects. Update counts scaled
 * time while the container is active; once time runs out it hides the screen, disables the extra
 * objects of every entry and starts the stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransitionScreenController : MonoBehaviour
{
	[SerializeField]
	private GameObject mainContainer;
	[SerializeField]
	private Text cupText;
	[SerializeField]
	private Text levelText;
	[SerializeField]
	private Image bgImage;
	[SerializeField]
	private Image textureImage;
	[SerializeField]
	private Image cupImage;

    [System.Serializable]
    public class LevelUI
    {
        public string name;
        public Color backgroundColor;
        public Color textureColor;
        public Sprite bannerSprite;
        public GameObject[] LevelScreen;

        public LevelUI()
        {
            backgroundColor = Color.green;
            textureColor = Color.red;
        }
    }

    [SerializeField]
	private LevelUI[] levelUI;

	private float timer;
    [SerializeField]
    private float showingTime = 2f;

	private void OnEnable()
	{
	}

	private void OnDisable()
	{
	}

	public void ShowTransitionScreen()
	{
		// Loop IDs start at 0, so loop 0 shows as cup 1.
		cupText.text = string.Format (Localization.Instance.GetString ("UI_CUP"), StageManager.Instance.CurrentLoopID + 1);

		// CurrentStageID indexes levelUI directly, so the array needs an entry for every stage ID.
		LevelUI ui = levelUI[StageManager.Instance.CurrentStageID];
		levelText.text = Localization.Instance.GetString(ui.name);
		bgImage.color = ui.backgroundColor;
		textureImage.color = ui.textureColor;
		cupImage.sprite = ui.bannerSprite;

        for (int i = 0; i < ui.LevelScreen.Length; i++)
           ui.LevelScreen[i].SetActive(true);

		mainContainer.SetActive(true);
		gameObject.SetActive(true);
        SoundMgr.Instance.PlaySFX(SoundDefine.ID.UI_WHOOSH_TRANSITION);
    }

	private void Update()
	{
		if (mainContainer.activeSelf && timer < showingTime)
		{
			timer += Time.deltaTime;
			if (timer > showingTime)
			{
				// Resetting the timer means the next ShowTransitionScreen runs a full showingTime
				// again.
				timer = 0;
				mainContainer.SetActive(false);
				gameObject.SetActive(false);

                for (int i = 0; i < levelUI.Length; i++)
                {
                    for (int k = 0; k < levelUI[i].LevelScreen.Length; k++)
                        levelUI[i].LevelScreen[k].SetActive(false);
                }

                GameEvent.BEGIN_STAGE.Raise();
			}
		}
	}
}
