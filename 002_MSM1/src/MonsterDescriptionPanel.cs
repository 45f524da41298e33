/*
 * Fills the bio panel. Monsters from the MSM1 context or with the "celestial" gene get the
 * HEADING_BIO heading, others get HEADING_BIO_YOUNG, and the description is localized through the
 * context.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityCommon.Singleton;

public class MonsterDescriptionPanel : MenuPanel
{

	public Text title;
	public Text description;
	
    public void Init(MonsterData data, IGameContext context)
    {
      
        // Compares by reference against the UI controller's MSM1 context.
        if (context == UIController.Instance.MSM1Context)
        {
            title.text = SOLVEDEXLocalization.Instance.getString("HEADING_BIO");
        }
        else if (data.genes.Contains("celestial"))
        {
            title.text = SOLVEDEXLocalization.Instance.getString("HEADING_BIO");
        }
        else
        {
            title.text = SOLVEDEXLocalization.Instance.getString("HEADING_BIO_YOUNG");
        }


        description.text = context.GetLocalizedText(data.description);
    }
}
