/*
 * Plays the game through Scene as the example does and checks credits, bet limits, outcomes,
 * panels and purchases. The tests share static state (Host, Application.persistentDataPath,
 * StandInStore.Paid), so they run one at a time.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FlipCardPro;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays through the scene as the example builds it, with frames run as the example runs them.
public class GameTests
{
    // Purchaser keeps the store in static fields: the store answers the first scene's Purchaser.
    private static Scene first;

    // Starts a scene in a fresh save folder, holding a save.xml with those credits where given.
    private static Scene Start(int? savedCredits = null)
    {
        // Each scene gets a new temporary folder, so a save written by one test is never read by
        // another.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        if (savedCredits != null)
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "save.xml"), $"<SaveData><TotalCredits>{savedCredits}</TotalCredits></SaveData>");
        Scene scene = new Scene();
        // Keeps the first Scene built in the whole run.
        first ??= scene;
        // Runs the start-up frames until no routine waits, dropping the screens.
        scene.RunFrames(_ => { });
        return scene;
    }

    private static List<string> Click(Scene scene, string button)
    {
        List<string> screens = new List<string>();
        // Fails the test on an unknown button name; the returned list is empty when the click
        // changes nothing on screen.
        Assert.True(scene.Click(button));
        scene.RunFrames(screens.Add);
        return screens;
    }

    /// <summary>
    /// Finds the face by matching the sprite name, "playing-cards_" plus the sprite ID, against a
    /// fresh deck; Single throws on the card back or on a name that matches no card.
    /// </summary>
    private static Face FaceOf(SpriteRenderer card) =>
        new CardDeck().Cards.Single(c => "playing-cards_" + c.ToSpriteID() == card.sprite.name).Face;

    [Fact]
    public void StartsAtAThousandCreditsAndLoadsTheSaveAtTheNextStart()
    {
        Scene scene = Start();
        Assert.Equal("Credits: 1000", scene.UI.TotalCreditsText.text);
        Assert.Equal("Bet 1", scene.UI.BetNowButtonText.text);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "save.xml")));

        // A second scene in a new folder whose save holds 42 credits.
        Assert.Equal("Credits: 42", Start(42).UI.TotalCreditsText.text);
    }

    [Fact]
    public void ARoundPaysWhatTheCardsGive()
    {
        Scene scene = Start();
        // Raises the bet from 1 to 2, so each round below costs 2 credits.
        Click(scene, "+1");
        HashSet<string> outcomes = new HashSet<string>();
        for (int round = 0; outcomes.Count < 3; round++)
        {
            // Repeats rounds until a win, a draw and a loss have all been seen, failing after
            // 2000.
            Assert.True(round < 2000, "a win, a draw and a loss in 2000 rounds");
            int credits = scene.UI.UserTotalCredits;
            Assert.True(scene.Click("bet"));
            Assert.Equal(credits - 2, scene.UI.UserTotalCredits);
            Assert.False(scene.UI.BetNowButton.interactable);
            // A second click while the button is disabled must not charge again.
            scene.Click("bet");
            Assert.Equal(credits - 2, scene.UI.UserTotalCredits);
            List<string> screens = new List<string>();
            scene.RunFrames(screens.Add);

            Face dealer = FaceOf(scene.DealerCard), player = FaceOf(scene.PlayerCard);
            (int back, string text, Color color, string sound) = player > dealer ? (4, "Won 4 credits!", new Color(0, 1, 0.29f), "win")
                : player == dealer ? (2, "Draw - bet returned", new Color(0.86f, 0.86f, 0.86f), "draw")
                : (0, "Lost 2 credits", new Color(1, 0.21f, 0.21f), "lose");
            // Win returns 4, draw returns 2, loss nothing; from 1000 credits that leaves 1002,
            // 1000 or 998. Outcomes compare Face values, so Face's order ranks the cards.
            Assert.Equal(credits - 2 + back, scene.UI.UserTotalCredits);
            Assert.Contains(screens, screen => screen.EndsWith(" | " + text));
            Assert.Equal(color, scene.UI.ResultsText.color);
            Assert.Equal(sound, scene.Audio.clip.name);
            Assert.True(scene.UI.BetNowButton.interactable);
            outcomes.Add(sound);
        }
    }

    [Fact]
    public void BetStaysBetweenOneAndTheCredits()
    {
        Scene scene = Start(50);
        // With 50 credits: 1 - 10 clamps to 1, 1 + 100 clamps to 50, and 50 - 10 gives 40.
        Click(scene, "-10");
        Assert.Equal("Bet 1", scene.UI.BetNowButtonText.text);
        Click(scene, "+100");
        Assert.Equal("Bet 50", scene.UI.BetNowButtonText.text);
        Click(scene, "-10");
        Assert.Equal("Bet 40", scene.UI.BetNowButtonText.text);
        Click(scene, "min");
        Assert.Equal("Bet 1", scene.UI.BetNowButtonText.text);
        Click(scene, "max");
        Assert.Equal("Bet 50", scene.UI.BetNowButtonText.text);
    }

    [Fact]
    public void WithNoCreditsBetOpensTheBuyCreditsPanelAndTheBetStays()
    {
        Scene scene = Start(0);
        Assert.Equal("Buy more credits", scene.UI.BetNowButtonText.text);
        string screen = scene.Screen();
        foreach (string button in new[] { "+10", "-1", "max", "min" })
            Assert.Empty(Click(scene, button));
        Assert.Equal(screen, scene.Screen());

        Click(scene, "bet");
        Assert.True(scene.UI.BuyCreditsCanvas.activeSelf);
        Assert.Equal("Credits: 0", scene.UI.TotalCreditsText.text);
        Assert.True(scene.UI.BetNowButton.interactable);
    }

    [Fact]
    public void FreeCreditsGiveTen()
    {
        Scene scene = Start();
        List<string> screens = Click(scene, "free");
        Assert.Equal("Credits: 1010", scene.UI.TotalCreditsText.text);
        Assert.Contains(screens, screen => screen.EndsWith(" | 10 credits rewarded."));
    }

    [Fact]
    public void BuyingCreditsNeedsThePayment()
    {
        // The store credits that first scene's UI, so only its UserTotalCredits shows a purchase.
        Scene scene = first ?? Start();
        int credits = scene.UI.UserTotalCredits;
        Click(scene, "credits_1k");
        Assert.Equal(credits, scene.UI.UserTotalCredits);

        StandInStore.Paid = true;
        try
        {
            Click(scene, "credits_1k");
        }
        finally
        {
            // Reset in finally so later tests meet an unpaid store even if the click fails.
            StandInStore.Paid = false;
        }
        Assert.Equal(credits + 1000, scene.UI.UserTotalCredits);
    }

    [Fact]
    public void PanelsOpenAndClose()
    {
        Scene scene = Start();
        // Single requires each panel click to change the screen exactly once.
        Assert.EndsWith("| open: buy credits", Click(scene, "buy").Single());
        Assert.DoesNotContain("open", Click(scene, "buy-close").Single());
        Assert.EndsWith("| open: help", Click(scene, "help").Single());
        Assert.DoesNotContain("open", Click(scene, "help-close").Single());
    }
}
