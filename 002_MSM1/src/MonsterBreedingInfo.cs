/*
 * Fills one breeding-pair row. It resolves both monster ids of a BreedingCombination through the
 * context data, then loads their portraits and localized names. It shows the breeding time as
 * hours:minutes:seconds, or removes the time label when the time is zero. The two click handlers
 * push MonsterInfoMenu for the chosen monster with the same context.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCommon.Singleton;

public class MonsterBreedingInfo : MonoBehaviour
{
    MonsterData monster1;
    public Image monster1Image;
    public Text monster1Name;
    MonsterData monster2;
    public Image monster2Image;
    public Text monster2Name;
    public Text breedingTime;
    IGameContext context;

    public void Init (BreedingCombination combination, IGameContext context)
    {
        this.context = context;

        monster1 = context.Data.GetMonster(combination.monster1);
        // Returns early when a monster is missing, which leaves the rest of the row, including the
        // time, unfilled.
        if (monster1 == null)
        {
            Debug.LogErrorFormat("BreedingCombination Monster with ID {0} not found!", combination.monster1);
            return;
        }
        if (monster1.portrait != null)
            Helpers.LoadRef(monster1Image, monster1.portrait, UIController.Instance.CurrentMenu);


        monster1Name.text = context.GetLocalizedText(monster1.monsterName);

        monster2 = context.Data.GetMonster(combination.monster2);
        if (monster2 == null)
        {
            Debug.LogErrorFormat("BreedingCombination Monster with ID {0} not found!", combination.monster2);
            return;
        }
        if (monster2.portrait != null)
            Helpers.LoadRef(monster2Image, monster2.portrait, UIController.Instance.CurrentMenu);             

        monster2Name.text = context.GetLocalizedText(monster2.monsterName);

        if (combination.time != 0)
        {
            // 3725 seconds gives 1 hour, 2 minutes and 5 seconds, shown as 01:02:05; hours are not
            // capped at 24.
            int seconds = combination.time % 60;
            int minutes = (combination.time / 60) % 60;
            int hours = combination.time / (60 * 60);
            breedingTime.text = string.Format("{0}:{1}:{2}", hours.ToString("D2"), minutes.ToString("D2"), seconds.ToString("D2"));
        }
        else
        {
            // A zero time removes the label object entirely, so it is not shown at all.
            Destroy(breedingTime.gameObject);
        }
    }

    public void OnClick1()
    {
        UIController.Instance.PushMenu("MonsterInfoMenu", new System.Collections.Generic.Dictionary<string, object> { { "monster", monster1 } , { "context", context}});
    }

    public void OnClick2()
    {
        UIController.Instance.PushMenu("MonsterInfoMenu", new System.Collections.Generic.Dictionary<string, object> { { "monster", monster2 }, { "context", context } });
    }
}
