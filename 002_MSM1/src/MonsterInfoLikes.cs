/*
 * Shows one entity from a monster's likes list. Init first tries to resolve the entity id to a
 * monster and falls back to a structure only if that fails. It fills the image, the name and, for
 * monsters, an optional island subtitle. It keeps the resolved data so that OnClick can open the
 * matching info menu. A single Init call sets at most one of monster and structure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Script for each monster in the Monster Info's Likes list
/// </summary>
public class MonsterInfoLikes : MonoBehaviour {
	MonsterData monster;
	StructureData structure;
	public Image entityImage;
	public Text entityName;
	public Text subTitle;

	IGameContext context;

	public void Init (int like, IGameContext context) {
		this.context = context;

		// The subtitle stays hidden unless setSubTitle finds an island to show.
		subTitle.gameObject.SetActive (false);

		// A result of -1 means the entity is not a monster, which sends the lookup to the
		// structure branch.
		int monsterId = context.GetMonsterFromEntity (like);

		if (monsterId != -1) { // Monster entity
			monster = context.Data.GetMonster (monsterId);
			if (monster != null) {
				if (monster.portrait != null) {
					Helpers. LoadRef (entityImage, monster.portrait, UIController.Instance.CurrentMenu);
				}
				entityName.text = context.GetLocalizedText (monster.monsterName);
				// setSubTitle takes the MSM1 game context type for its island lookups, so the
				// context is cast here.
				setSubTitle(monster, (MSM1.GameContext) context);
			} else {
				Debug.LogFormat ("Entity with id {0} is not a monster.", like);
			}
		} else { // Structure entity
			int structureId = context.GetStructureFromEntity (like);
			if (structureId != -1) {
				structure = context.Data.GetStructure (structureId);
				if (structure != null) {
					if (structure.graphic != null) {
						Helpers. LoadRef (entityImage, structure.graphic, UIController.Instance.CurrentMenu);
					}
					entityName.text = context.GetLocalizedText (structure.structureName);
				} else {
					Debug.LogFormat ("Entity with id {0} is not a structure.", like);
				}
			}
		}
	}

	/// <summary>
	/// A monster takes precedence over a structure; if neither resolved in Init, the click does
	/// nothing.
	/// </summary>
	public void OnClick () {
		if (monster != null) {
			UIController.Instance.PushMenu ("MonsterInfoMenu", new Dictionary<string, object>() {
				{"monster", monster},
				{"context", context}
			});
		} else if (structure != null) {
			UIController.Instance.PushMenu ("StructureInfoMenu", new Dictionary<string, object>() {
				{"structure", structure},
				{"context", context},
				{"tab_id", 3}
			});
		}
	}

	/// <summary>
	/// Set subtitile if monster is soul-inducted or teleported
	/// </summary>
	/// <param name="monsterData">Monster data</param>
	/// <param name="context">Game context</param>
	private void setSubTitle(MonsterData monsterData, MSM1.GameContext context) {
		// Monsters with an "F" gene look up their islands with GetIslandsForMonster, all others
		// with GetUniqueTeleportIslands. Only the first island id is used, and the subtitle
		// becomes its localized name in parentheses, e.g. "(Name)".
		if (monsterData.genes.Contains ("F")) {
			var islandIds = context.GetIslandsForMonster (monsterData.id);
			if (islandIds.Count > 0) {
				var island = context.Data.GetIsland (islandIds[0]);
				if (island != null) {
					subTitle.text = "(" + context.GetLocalizedText (island.islandName) + ")";
					subTitle.gameObject.SetActive (true);
				}
			}
		} else {
			var islandIds = context.GetUniqueTeleportIslands (monsterData.id);
			if (islandIds.Count > 0) {
				var island = context.Data.GetIsland (islandIds[0]);
				if (island != null) {
					subTitle.text = "(" + context.GetLocalizedText (island.islandName) + ")";
					subTitle.gameObject.SetActive (true);
				}
			}
		}
	}
}
