/*
 * Fills the boxed or statue panel. Monsters with a "U" or "T" gene get the statue heading and
 * their spore image if they have one; others get the boxed heading and the castle sprite.
 */
using UnityCommon.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class MonsterInfoBoxedPanel : MenuPanel
{
	public Text title;
	public Text description;

	public Sprite wubboxCastleSprite;

	public Image image;

	public void Init (MonsterData data, IGameContext context)
	{		
		if (data.genes.Contains("U") || data.genes.Contains("T")) {
			title.text = SOLVEDEXLocalization.Instance.getString("HEADING_STATUE");

			if(data.spore != null)
			{
				Helpers.LoadRef(image, data.spore, UIController.Instance.CurrentMenu);
				
			}

		} else {
			title.text = SOLVEDEXLocalization.Instance.getString("HEADING_BOXED");
			image.sprite = wubboxCastleSprite;
		}


		if(!string.IsNullOrEmpty(data.description))
		{
			// The key gets "_INACTIVE" appended to select the inactive text, and the text is left
			// unchanged when there is no description.
			description.text = context.GetLocalizedText(data.description + "_INACTIVE");
		}


	}
}
