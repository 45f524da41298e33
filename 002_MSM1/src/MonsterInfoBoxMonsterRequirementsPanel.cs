/*
 * Fills a scrollable panel with requirement items for a monster, adding one item per frame from a
 * coroutine. A button switches between the normal requirement list and a second list built from
 * the natural monsters of island 6. Init stores the monster and starts the first load. The loading
 * flag is set before each coroutine and cleared when it ends, so the button cannot clear and
 * reload while items are still being added. Selecting any item opens the info menu for that
 * monster.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System;

public class MonsterInfoBoxMonsterRequirementsPanel : MenuPanel {
	public BoxMonsterRequirementItem boxMonsterRequirementItemPrefab;

	public RectTransform contentRoot;

	public Transform goldButtonHolder;
	public UnityEngine.UI.Text goldButtonText;

	MonsterData data;

	/// <summary>
	/// isGold records which list is currently shown; loading stays true from the start of a load
	/// until its coroutine has gone through every entry.
	/// </summary>
	bool isGold = false, loading = false;

	public void Init (MonsterData data) {
		this.data = data;

		// The toggle button is hidden when the genes lack "F" and also for id 155; otherwise its
		// label offers the gold list.
		if (!data.genes.Contains ("F") || data.id == 155) {
			goldButtonHolder.gameObject.SetActive (false);
		} else {
			goldButtonText.text = SOLVEDEXLocalization.Instance.getString ("REQUIREMENTS_GOLD");
		}

		loading = true;
		StartCoroutine (LoadRequirements (data));
	}

	IEnumerator LoadRequirements (MonsterData monsterData) {

		IGameContext context = UIController.Instance.CurrentContext;
		// Each key is a required monster id and its value is passed to the item as the count;
		// items appear in the dictionary's enumeration order.
		Dictionary <int, int> monsters = context.GetBoxMonsterRequirements (monsterData.id);

		foreach (int monsterId in monsters.Keys) {
			BoxMonsterRequirementItem requirementItem = GameObject.Instantiate (boxMonsterRequirementItemPrefab);

			requirementItem.Init (monsterId, monsterData.id, monsters[monsterId], onItemSelected);
			requirementItem.transform.SetParent (contentRoot, false);

			//Wait for next frame
			yield return null;
		}

		loading = false;
	}

	IEnumerator LoadGoldRequirements () {

		IGameContext context = UIController.Instance.CurrentContext;
		var monsters = context.GetMonstersForIsland (6);

		foreach (int monsterId in monsters) {
			MonsterData monster = context.Data.GetMonster (monsterId);

			// Only island monsters whose class matches the shown monster's rarity are added, each
			// with a count of 1: CLASS_RARE_NATURAL for a rare monster, CLASS_NATURAL otherwise;
			// skipped monsters still cost a frame.
			if ((!data.isRare && monster.classId.Equals ("CLASS_NATURAL")) || (data.isRare && monster.classId.Equals ("CLASS_RARE_NATURAL"))) {
				BoxMonsterRequirementItem requirementItem = GameObject.Instantiate (boxMonsterRequirementItemPrefab);

				requirementItem.Init (monster.id, data.id, 1, onItemSelected);
				requirementItem.transform.SetParent (contentRoot, false);
			}

			//Wait for next frame
			yield return null;
		}

		loading = false;
	}

	private void onItemSelected (int monsterId) {
		IGameContext context = UIController.Instance.CurrentContext;
		MonsterData monsterData = context.Data.GetMonster (monsterId);
		
		UIController.Instance.PushMenu ("MonsterInfoMenu", new Dictionary<string, object> () {
			{"monster", monsterData},
			{"context", context}
		});
	}

	public void onGoldButtonPressed () {

		if (!loading) {
			loading = true;

			// Presses during a load are ignored, so the flag flips only between complete lists and
			// the branch below loads the list for the new state.
			isGold = !isGold;

			// Children are collected before the new coroutine starts adding, so only the old items
			// are destroyed.
			foreach (BoxMonsterRequirementItem item in contentRoot.GetComponentsInChildren<BoxMonsterRequirementItem> ()) {
				Destroy (item.gameObject);
			}

			if (isGold) {
				StartCoroutine (LoadGoldRequirements ());
				// The label names the list the button will switch to, not the one now shown.
				goldButtonText.text = SOLVEDEXLocalization.Instance.getString ("REQUIREMENTS_NORMAL");
			} else {
				StartCoroutine (LoadRequirements (data));
				goldButtonText.text = SOLVEDEXLocalization.Instance.getString ("REQUIREMENTS_GOLD");
			}
		}
	}

}
