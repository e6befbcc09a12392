/*
 * Shows one skill of a BranchRow as an icon with learned and unlearned buttons, a level label and
 * a progress bar. Initialize finds its child objects by fixed names and starts in a locked look.
 * UpdateState switches to the learned view once the local player has an entry for the skill. Learn
 * plays a one-second fill, then asks the row to learn the skill, and the row's shared isLearning
 * flag stops a second icon in that row from starting meanwhile.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

public class SkillIcon : MonoBehaviour
{
	public Skill skill { get; private set; }

	private Button unlearned;
	private Button learned;
	private Image learning;
	private Image icon;

	private Transform line;

	private Image progress;
	private Text level;

	private PopUpController popup;

	private Sprite sprite;

	private bool learnable;
	public BranchRow row { get; private set; }

	/// <summary>
	/// Stopping the animation partway would leave row.isLearning set, so it is cleared here
	/// together with the fill.
	/// </summary>
	void OnDisable(){
		StopAllCoroutines();
		row.isLearning = false;
		learning.fillAmount = 0;
	}

	public void Initialize(BranchRow row, Skill skill, bool isFirst) {
		this.row = row;
		this.skill = skill;

		popup = GetComponent<PopUpController>();
		popup.SetSkillReq(true);

		unlearned = transform.Find("Unlearned").GetComponent<Button>();
		unlearned.interactable = false;

		learned = transform.Find("Learned").GetComponent<Button>();
		learned.gameObject.SetActive(false);

		icon = transform.Find("Icon").GetComponent<Image>();
		learning = transform.Find("Learning").GetComponent<Image>();
		line = transform.Find("Line");

		progress = transform.Find("Progress/State").GetComponent<Image>();
		progress.transform.parent.gameObject.SetActive(false);

		level = transform.Find("Level").GetComponent<Text>();
		level.gameObject.SetActive(false);

		if(isFirst) line.gameObject.SetActive(false);

		sprite = skill.icon;
		UpdateState();
	}

	public void UpdateState() {

		// With no entry in the player's learned map, the icon keeps the locked state set by
		// Initialize.
		if(!Player.local.learned.ContainsKey(skill))return;
		int learnedLevel = Player.local.learned[skill];

		if(learnedLevel > 0) {
			line.GetComponent<Image>().color = Color.white;
		}
	
		
		icon.sprite = sprite;
		popup.SetSkillReq(false);

		unlearned.gameObject.SetActive(learnedLevel == 0);
		learned.gameObject.SetActive(learnedLevel > 0);

		Button button = unlearned;
		learnable = (row.experience.points > 0 && learnedLevel < skill.levels);
		bool interactable = (learnable);
		learned.interactable = button.interactable = interactable;
		
		level.gameObject.SetActive(true);
		level.text = learnedLevel.ToString() + " / " + skill.levels.ToString();
		
		progress.transform.parent.gameObject.SetActive(true);
		// Level 2 of 4 gives 2/4 = 0.5; the 1f factor forces float division, because integer
		// division would give 0.
		progress.fillAmount = (1f * learnedLevel) / skill.levels;

	}

	public void OnClick() {
		if(!learnable) BackgroundSound.instance.PlaySound("NoResources");
	}

	public void Learn() {
		if(!row.isLearning) {
			StartCoroutine(Learning());
		}
	}

	IEnumerator Learning() {
		row.isLearning = true;
		BackgroundSound.instance.PlaySound("ResearchComplete");
		learning.fillAmount = 0;
		while(learning.fillAmount < 1) {
			learning.fillAmount += Time.deltaTime;
			yield return null;
		}

		learning.fillAmount = 0;
		row.isLearning = false;
		row.Learn(skill);
	}
}
