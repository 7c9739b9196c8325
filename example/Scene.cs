// The engine's part that a Unity scene and the player loop do: builds the game's objects, wires their
// fields, starts them, turns button names into clicks and runs frames of game time.
using System;
using System.Collections.Generic;
using System.Linq;
using CompleteProject;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds one game table; building a Scene resets the static Host, so only the newest Scene's
/// behaviours and routines run.
/// </summary>
public class Scene
{
    public readonly UIManager UI;
    public readonly Purchaser Purchaser;
    public readonly AudioSource Audio;
    public readonly SpriteRenderer DealerCard;
    public readonly SpriteRenderer PlayerCard;
    public readonly Dictionary<string, BetChangeButton> BetChangeButtons = new Dictionary<string, BetChangeButton>();

    /// <summary>
    /// The last screen passed to show; it is null at first, so the first RunFrames always shows the
    /// screen.
    /// </summary>
    private string shown;

    public Scene()
    {
        GameObject table = new GameObject();
        UI = table.AddComponent<UIManager>();
        Audio = table.AddComponent<AudioSource>();
        UI.CardBackSprite = new Sprite { name = "card-back" };
        UI.DealerCard = new GameObject();
        DealerCard = UI.DealerCard.AddComponent<SpriteRenderer>();
        DealerCard.sprite = UI.CardBackSprite;
        UI.PlayerCard = new GameObject();
        PlayerCard = UI.PlayerCard.AddComponent<SpriteRenderer>();
        PlayerCard.sprite = UI.CardBackSprite;
        UI.SOUND_CARD = new AudioClip { name = "card" };
        UI.SOUND_WIN = new AudioClip { name = "win" };
        UI.SOUND_DRAW = new AudioClip { name = "draw" };
        UI.SOUND_LOSE = new AudioClip { name = "lose" };
        UI.TotalCreditsText = new Text();
        UI.BetNowButtonText = new Text();
        UI.ResultsText = new Text();
        UI.BetNowButton = new Button();
        UI.BuyCreditsCanvas = new GameObject();
        // Both panels start hidden, so Screen lists no open panel until a click opens one.
        UI.BuyCreditsCanvas.SetActive(false);
        UI.HelpCanvas = new GameObject();
        UI.HelpCanvas.SetActive(false);
        foreach (int amount in new[] { -100, -10, -1, 1, 10, 100 })
        {
            BetChangeButton button = new GameObject().AddComponent<BetChangeButton>();
            button.BetChangeAmount = amount;
            // The format "+0;-0" gives the keys "-100", "-10", "-1", "+1", "+10" and "+100", the
            // names that Click and the example's button list use.
            BetChangeButtons.Add(amount.ToString("+0;-0"), button);
        }
        Purchaser = new GameObject().AddComponent<Purchaser>();
        Purchaser.UIManager = UI;
        // All wiring has to come before Load, which clears Host's routines and calls Start on UI,
        // then Purchaser, then the six bet buttons, in that order.
        Host.Load(new MonoBehaviour[] { UI, Purchaser }.Concat(BetChangeButtons.Values).ToArray());
    }

    // Clicks the button of that name; false for an unknown name.
    public bool Click(string button)
    {
        if (BetChangeButtons.TryGetValue(button, out BetChangeButton betChange))
        {
            UI.OnBetChangeClick(betChange.BetChangeAmount);
            return true;
        }
        switch (button)
        {
            case "bet": UI.OnBetNowClick(); return true;
            case "min": UI.OnMinMaxClick(-1); return true;
            case "max": UI.OnMinMaxClick(1); return true;
            case "buy": UI.OnBuyCreditsClick(); return true;
            case "buy-close": UI.OnBuyCreditsCloseClick(); return true;
            case "help": UI.OnHelpClick(); return true;
            case "help-close": UI.OnHelpCloseClick(); return true;
            case "free": UI.OnFreeCreditsClick(); return true;
            case "credits_1k":
            case "credits_10k":
            // The button name is passed on as the product id.
            case "credits_100k": Purchaser.BuyConsumable(button); return true;
            default: return false;
        }
    }

    // Runs frames of game time until no routine waits any more, handing on the screen each time it changes.
    public void RunFrames(Action<string> show)
    {
        // The screen is compared before each frame, so the state a click leaves is shown before
        // time moves on; a routine that never finishes keeps this loop running.
        while (true)
        {
            string screen = Screen();
            if (screen != shown)
                show(shown = screen);
            if (!Host.Waiting)
                return;
            // Each frame advances game time by a quarter second, so a routine yielding
            // WaitForSeconds(1) resumes on the fourth frame.
            Host.Frame(0.25f);
        }
    }

    public string Screen()
    {
        string[] panels = new[] { (UI.BuyCreditsCanvas, "buy credits"), (UI.HelpCanvas, "help") }
            .Where(panel => panel.Item1.activeSelf).Select(panel => panel.Item2).ToArray();
        // At start this reads "<credits> | [<bet text>] | dealer card-back, player card-back"; a
        // disabled bet button adds " (disabled)", and enabled results text and open panels each
        // add a section. A null sprite leaves its name empty.
        return UI.TotalCreditsText.text + " | [" + UI.BetNowButtonText.text + "]" + (UI.BetNowButton.interactable ? "" : " (disabled)")
            + " | dealer " + DealerCard.sprite?.name + ", player " + PlayerCard.sprite?.name
            + (UI.ResultsText.enabled ? " | " + UI.ResultsText.text : "")
            + (panels.Length > 0 ? " | open: " + string.Join(", ", panels) : "");
    }
}
