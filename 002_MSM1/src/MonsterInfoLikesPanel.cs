/*
 * Sets the heading text and adds one likes item per entity id, in list order, each resolved
 * against the current game context.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterInfoLikesPanel : MenuPanel {
	public MonsterInfoLikes monsterLikesPrefab;
	public RectTransform contentRoot;
	public UnityEngine.UI.Text title;

	public void Init (string title, List<int> likes) {
		this.title.text = title;
		foreach (int like in likes) {
			MonsterInfoLikes likeInfo = GameObject.Instantiate(monsterLikesPrefab);
			likeInfo.Init (like, UIController.Instance.CurrentContext);
			likeInfo.transform.SetParent(contentRoot, false);
		}
	}
}
