/*
 * Shows an adult monster. It hides the preview image at once and starts the second anim controller
 * loading the adult animation data. The image fades in over half a second once loading finishes,
 * and the localized adult description is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCommon.Singleton;

public class MonsterInfoAdultPanel : MenuPanel
{

	public Text description;
	public RawImage animTarget;

	public void Init (MonsterData data, IGameContext context)
	{		
        animTarget.CrossFadeAlpha(0f, 0f, true);
        if (data.animation_adult != null)
		{
            UIController.Instance.animControllers[1].gameObject.SetActive(true);
            UIController.Instance.animControllers[1].SetMSM2Anim(data.animation_adult, () =>
            {
                animTarget.CrossFadeAlpha(1f, 0.5f, false);
            });

        }

		description.text = context.GetLocalizedText(data.adultDescription);

	}

}
