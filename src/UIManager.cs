/*
 * Runs a card betting game in Unity where the player stakes credits, the dealer and the player
 * each draw one card, and the player wins double the stake when their card's Face value is higher.
 * Button handlers change the bet and start RunGame as a coroutine. RunGame takes the stake first,
 * reveals the cards with short delays, settles the round and then lets the player bet again. Every
 * credit change goes through AddCredits, which refreshes the labels and rewrites the XML save
 * file, so the balance carries over between sessions. GameRunning blocks bet changes while a round
 * is in progress.
 */
using System.Linq;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

using System.IO;

using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

using FlipCardPro;

public class UIManager : MonoBehaviour
{

    public Button BetNowButton;
    public Text BetNowButtonText;

    public Text TotalCreditsText;

    public GameObject DealerCard;
    public GameObject PlayerCard;

    public Sprite CardBackSprite;

    public Text ResultsText;

    public GameObject BuyCreditsCanvas;

    public GameObject HelpCanvas;

    public AudioClip SOUND_CARD;
    public AudioClip SOUND_WIN;
    public AudioClip SOUND_DRAW;
    public AudioClip SOUND_LOSE;

    public enum SFXType
    {
        Card,
        Win,
        Draw,
        Lose
    }

    private string SAVE_PATH;
    private AudioSource AudioSource;

    /// <summary>
    /// Filled in Start from Resources, and searched by sprite name whenever a card face is shown.
    /// </summary>
    private Sprite[] CARDSPRITES;
    /// <summary>
    /// Set true in OnBetNowClick and false by RunGame once the round is settled; while it is true,
    /// the bet handlers and Bet Now return without acting.
    /// </summary>
    private bool GameRunning;
    private Coroutine RunningGameCoroutine = null;

    /// <summary>
    /// Filled with card.ToSpriteID() to build the sprite name looked up in CARDSPRITES.
    /// </summary>
    private string SPRITE_CARDFACE = "playing-cards_{0}";

    private Color WIN_COLOR     = new Color(0, 1, 0.29f);       // #00FF4B //
    private Color LOSS_COLOR    = new Color(1, 0.21f, 0.21f);   // #FF3535 //
    private Color DRAW_COLOR    = new Color(0.86f, 0.86f, 0.86f);    // #DCDCDC //

    private string WIN_TEXT     = "Won {0} credits!";
    private string LOSS_TEXT    = "Lost {0} credit{1}";
    private string DRAW_TEXT    = "Draw - bet returned";

    /// <summary>
    /// Kept between 1 and UserTotalCredits by clamping after each change, except at zero credits,
    /// where Mathf.Clamp(x, 1, 0) returns 0 and AddCredits later puts it back to 1.
    /// </summary>
    private int CurrentBetAmount = 1;
    public int UserTotalCredits = 1000;

    void Start()
    {
        CARDSPRITES = Resources.LoadAll<Sprite>("Sprites/playing-cards");
        AudioSource = GetComponent<AudioSource>();
        
        ResultsText.enabled = false;

        SAVE_PATH = Path.Combine(Application.persistentDataPath, "save.xml");
        
        // On first run, the default 1000 credits are written out right away, so a save file exists
        // from then on.
        if(File.Exists(SAVE_PATH))
        {
            LoadUserData();
        }
        else
        {
            SaveUserData();
        }

        UpdateUIValues();
    }

    void Update()
    {

    }

    public void OnBuyCreditsClick()
    {
        BuyCreditsCanvas.SetActive(true);
    }

    public void OnBuyCreditsCloseClick()
    {
        BuyCreditsCanvas.SetActive(false);
    }

    public void OnHelpClick()
    {
        HelpCanvas.SetActive(true);
    }

    public void OnHelpCloseClick()
    {
        HelpCanvas.SetActive(false);
    }

    public void OnFreeCreditsClick()
    {
        if(Advertisement.IsReady("rewardedVideo"))
        {
            ShowOptions option = new ShowOptions{
                resultCallback = HandleShowResult
            };

            Advertisement.Show("rewardedVideo", option);
        } 
        else
        {
            Debug.Log("Ad not ready");
        }
        
    }

    public void OnBetChangeClick(int value)
    {
        if(GameRunning)
            return;

        // With no credits the clamp range would be empty, so bet changes are ignored until credits
        // are added.
        if (UserTotalCredits == 0)
            return;

        CurrentBetAmount += value;
        // For example, with 5 credits and a bet of 5, pressing +1 gives 6, which is clamped back
        // to 5.
        CurrentBetAmount = Mathf.Clamp(CurrentBetAmount, 1, UserTotalCredits);

        UpdateUIValues();
    }

    public void OnMinMaxClick(int value)
    {
        if (GameRunning)
            return;

        if (UserTotalCredits == 0)
            return;

        // Only -1 selects the minimum bet of 1; any other value stakes the whole balance.
        if (value == -1)
        {
            CurrentBetAmount = 1;
        }
        else
        {
            CurrentBetAmount = UserTotalCredits;
        }

        UpdateUIValues();
    }

    public void OnBetNowClick()
    {
        if (GameRunning)
            return;

        if (UserTotalCredits == 0)
        {
            OnBuyCreditsClick();
            return;
        }
        
        GameRunning = true;
        BetNowButton.interactable = false;

        // Stops the previous round's coroutine, which may still be waiting to hide its results
        // text, so it cannot hide the new round's result early.
        if(RunningGameCoroutine != null)
            StopCoroutine(RunningGameCoroutine);

        RunningGameCoroutine = StartCoroutine(RunGame());
    }

    IEnumerator RunGame()
    {
        // LOG BET //
        int gameBetAmount = CurrentBetAmount;

        // The stake is deducted and saved before any card is shown, so the saved balance leaves it
        // out until the round settles.
        AddCredits(-gameBetAmount);
        UpdateUIValues();
        
        ResetCards();
        ResultsText.enabled = false;

        yield return new WaitForSeconds(0.5f);

        // Create a standard deck of 52 playing cards
        CardDeck deck = new CardDeck();
        Card dealerCard = deck.DrawCard();

        SetCardSprite(DealerCard, dealerCard);
        PlaySoundEffect(SFXType.Card);

        Debug.Log("Dealer draws " + dealerCard.ToString());
        
        yield return new WaitForSeconds(0.5f);

        Card playerCard = deck.DrawCard();
        SetCardSprite(PlayerCard, playerCard);
        PlaySoundEffect(SFXType.Card);

        Debug.Log("Player draws " + playerCard.ToString());

        // A negative difference means the player's Face value is higher. For example, with a bet
        // of 5 and a balance of 100, taking the stake leaves 95, and a win adds 10 to make 105.
        int difference = (int)dealerCard.Face - (int)playerCard.Face;
        SFXType sfx = SFXType.Draw;

        if (difference > 0)
        {
            ResultsText.color = LOSS_COLOR;
            // Adds the plural "s" only when more than one credit was lost.
            ResultsText.text = string.Format(LOSS_TEXT, gameBetAmount, (gameBetAmount > 1) ? "s" :  string.Empty);
            sfx = SFXType.Lose;
        }
        else if (difference < 0)
        {
            AddCredits(gameBetAmount * 2);
            ResultsText.color = WIN_COLOR;
            ResultsText.text = string.Format(WIN_TEXT, gameBetAmount * 2);
            sfx = SFXType.Win;
        }
        else
        {
            // A draw refunds the stake, so the net change is zero.
            AddCredits(gameBetAmount);
            ResultsText.color = DRAW_COLOR;
            ResultsText.text = DRAW_TEXT;
            sfx = SFXType.Draw;
        }


        // IF INVALID //
        CurrentBetAmount = Mathf.Clamp(CurrentBetAmount, 1, UserTotalCredits);
        // After a loss to zero credits, this clamp sets the bet to 0 and the label shows "Buy more
        // credits".
        UpdateUIValues();

        yield return new WaitForSeconds(0.5f);

        // The result sound plays and betting is re-enabled after a half-second pause; the result
        // text then stays visible for 4 seconds.
        PlaySoundEffect(sfx);
        GameRunning = false;
        BetNowButton.interactable = true;

        ResultsText.enabled = true;
        yield return new WaitForSeconds(4);
        ResultsText.enabled = false;
    }

    public void ResetCards()
    {
        // Both card objects must have a SpriteRenderer, because the result is used without a null
        // check.
        SpriteRenderer dealerSR = DealerCard.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer;
        SpriteRenderer playerSR = PlayerCard.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer;

        dealerSR.sprite = CardBackSprite;
        playerSR.sprite = CardBackSprite;
    }

    public void SetCardSprite(GameObject cardObject, Card card)
    {
        SpriteRenderer spriteRenderer = cardObject.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer;
        // FirstOrDefault returns null when no sprite name matches, which leaves the card with no
        // sprite.
        spriteRenderer.sprite = CARDSPRITES.FirstOrDefault(x => x.name == string.Format(SPRITE_CARDFACE, card.ToSpriteID()));
    }

    public void UpdateUIValues()
    {
        TotalCreditsText.text = "Credits: " + UserTotalCredits;

        // IF PLAYER CREDITS IS ZERO
        if (UserTotalCredits == 0)
        {
            BetNowButtonText.text = "Buy more credits";
            return;
        }

        // Reached only when credits are above zero, so the button shows the current stake.
        BetNowButtonText.text = "Bet " + CurrentBetAmount;
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                // Only a finished ad grants credits and starts the on-screen message; a skipped or
                // failed ad is only logged.
                AddCredits(10);

                // Adding credits may lift the balance back above zero, so the bet is clamped again
                // to a valid range.
                CurrentBetAmount = Mathf.Clamp(CurrentBetAmount, 1, UserTotalCredits);
                UpdateUIValues();

                StartCoroutine(ShowAdResult(result));
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    IEnumerator ShowAdResult(ShowResult result)
    {
        switch(result)
        {
            case ShowResult.Finished:
                ResultsText.color = WIN_COLOR;
                ResultsText.text = "10 credits rewarded.";
                break;
            case ShowResult.Skipped:
                ResultsText.color = DRAW_COLOR;
                ResultsText.text = "Ad skipped.";
                break;
            case ShowResult.Failed:
                ResultsText.color = DRAW_COLOR;
                ResultsText.text = "Ad failed. Try again.";
                break;
        }

        ResultsText.enabled = true;
        yield return new WaitForSeconds(4);
        ResultsText.enabled = false;
    }

    public void AddCredits(int credits)
    {
        UserTotalCredits += credits;

        // ADDED CREDITS TO PLAYER AFTER BANKRUPT, THEN ASSIGN CURRENT BET AMOUNT TO 1 //
        if (CurrentBetAmount <= 0 && UserTotalCredits > 0)
        {
            // Puts the bet back to 1 after the balance was at zero, which had clamped the bet to
            // 0.
            CurrentBetAmount = 1;
        }

        UpdateUIValues();
        SaveUserData();
    }

    public void SaveUserData()
    {
        SaveData save = new SaveData();
        save.TotalCredits = UserTotalCredits;

        // StreamWriter overwrites the file, so each save replaces the previous one completely.
        using (StreamWriter writer = new StreamWriter(SAVE_PATH))
        {
            XmlSerializer serializer = new XmlSerializer(typeof(SaveData));
            serializer.Serialize(writer, save);
            writer.Flush();
        }
    }

    public void LoadUserData()
    {
        using (FileStream reader = File.OpenRead(SAVE_PATH))
        {
            var serializer = new XmlSerializer(typeof(SaveData));
            var save = serializer.Deserialize(reader) as SaveData;

            // Only the credit total is saved and restored; the bet always starts at its default of
            // 1.
            UserTotalCredits = save.TotalCredits;
        }
    }

    public void PlaySoundEffect(SFXType sfx)
    {
        switch(sfx)
        {
            case SFXType.Card:
                AudioSource.clip = SOUND_CARD;
                break;
            case SFXType.Win:
                AudioSource.clip = SOUND_WIN;
                break;
            case SFXType.Draw:
                AudioSource.clip = SOUND_DRAW;
                break;
            case SFXType.Lose:
                AudioSource.clip = SOUND_LOSE;
                break;
        }

        // A single AudioSource is shared, so a new effect replaces any clip that is still playing.
        AudioSource.Play();
    }
}
