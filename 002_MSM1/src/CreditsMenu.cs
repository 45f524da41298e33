/*
 * Fills the credits title and body with localized UI texts when the menu is initialized.
 */
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// The credits page, opened from the options.
/// </summary>
public class CreditsMenu : MenuBehaviour
{
    public Text title;
    public Text credits;

    public override void Init(Dictionary<string, object> args)
    {
        base.Init(args);
        // A context arg is optional; without one the current game stays selected.
        if (args.ContainsKey("context"))
            UIController.Instance.CurrentContext = (IGameContext)args["context"];
        title.text = SOLVEDEXLocalization.Instance.getString("CREDITS");
        credits.text = SOLVEDEXLocalization.Instance.getString("CREDITS_TEXT");
    }
}
