/*
 * Lists the islands a monster lives on, adding an item for each island the context can resolve; a
 * null id list or an unknown island id is simply skipped.
 */
using System.Collections.Generic;

using UnityEngine;


public class MonsterInfoIslandsPanel : MenuPanel {
	public IslandListItem islandItemPrefab;
	public RectTransform contentRoot;
	
	public void Init (MonsterData data, IGameContext context) {
		List <int> islandIds = context.GetIslandsForMonster (data.id);
		if (islandIds != null) {
			foreach (int islandId in islandIds) {
				IslandData island = context.Data.GetIsland (islandId);
				if (island != null) {
					// Earnings are the island's multiplier times the monster's gene count, e.g. a
					// multiplier of 3 and 4 genes gives 12.
					int earnings = island.earningMultiplier * data.genes.Count;
					IslandListItem item = GameObject.Instantiate (islandItemPrefab);
					item.Init (island, context, earnings);

					item.transform.SetParent (contentRoot, false);
				}
			}
		}
	}
}
