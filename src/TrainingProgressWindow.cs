/*
 * A read-only view of the shelter skill tree. On Start it blocks movement and reads the shelter's
 * level, which stays 0 if the player has no shelter. It builds one branch row per skill row
 * rectangle and updates each row against that level. It destroys itself and releases the movement
 * block only when the canvas close event carries myID.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;


 public class TrainingProgressWindow : MonoBehaviour
 { 
	private GUICanvasSoul canvassoul;
	public BranchRow branchPrefab;
	public RectTransform[] skillRows = new RectTransform[5];
	public RectTransform categoriesRect;


	public Text levelText;

	List<BranchRow> categories;
	public int buildingLevel = 0;

	public string myID = "trainingprogress";

	void Start () {
		
		canvassoul = GUICanvasSoul.Instance;
		canvassoul.closeWindowEvent += CloseWindow;
		canvassoul.moveBlocker = true;

		BuildingInfo shelter = Player.local.buildings.GetShelter();
        if (shelter != null) {
			buildingLevel = shelter.level;
		}
		
		// First throws if no tree has this id; each skillRows entry needs a matching branch.
		SkillTree tree = SkillSystem.instance.trees.First(t => t.id == "Shelter");

		categories = new List<BranchRow>();
		for (int i = 0; i < skillRows.Length; i++) {
			BranchRow row = Instantiate(branchPrefab);
			row.transform.SetParent(categoriesRect, false);
			row.Initialize(tree.branches[i], skillRows[i]);
			categories.Add(row);
		}

		foreach (BranchRow row in categories) {
			row.UpdateState(buildingLevel);
		}

		levelText.text = buildingLevel.ToString();

	}

	public void CloseWindowButton() {
		BackgroundSound.instance.PlaySound("MouseClick");
		canvassoul.CloseWindow(myID);
	}

	public void CloseWindow(string _id) {
		if (_id == myID) {
			canvassoul.moveBlocker = false;
			Destroy(gameObject);
		}
	}

	void OnDestroy() {
		canvassoul.closeWindowEvent -= CloseWindow;
	}

}
