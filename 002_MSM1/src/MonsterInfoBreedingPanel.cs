/*
 * Adds one breeding-info item to the content root for each combination passed in, in list order,
 * each built against the UI controller's current game context.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterInfoBreedingPanel : MenuPanel {
	public MonsterBreedingInfo monsterBreedingInfoPrefab;

	public RectTransform contentRoot;

	public void Init (MonsterData data, List<BreedingCombination> breedingCombinations) {
		foreach (BreedingCombination breedingCombination in breedingCombinations) {
			MonsterBreedingInfo breedingInfo = GameObject.Instantiate(monsterBreedingInfoPrefab);
			breedingInfo.Init(breedingCombination, UIController.Instance.CurrentContext);
			breedingInfo.transform.SetParent(contentRoot, false);
		}
	}
}
