using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One monster a boxed monster needs, with how many; a tap reports the required monster's id.
/// </summary>
public class BoxMonsterRequirementItem : MonoBehaviour
{
    public Image portrait;
    public Text monsterName;
    public Text count;

    private int monsterId;
    private Action<int> onSelected;

    /// <summary>
    /// Reads the current context, as the requirements panel does; boxMonsterId is not needed for
    /// the row itself.
    /// </summary>
    public void Init(int monsterId, int boxMonsterId, int count, Action<int> onSelected)
    {
        this.monsterId = monsterId;
        this.onSelected = onSelected;
        IGameContext context = UIController.Instance.CurrentContext;
        MonsterData monster = context.Data.GetMonster(monsterId);
        monsterName.text = context.GetLocalizedText(monster.monsterName);
        this.count.text = count.ToString();
        Helpers.LoadRef(portrait, monster.portrait, this);
    }

    public void onClick()
    {
        if (onSelected != null)
            onSelected(monsterId);
    }
}
