/*
 * Checks that a new CardDeck holds 52 cards with distinct sprite IDs, that DrawCard removes the
 * card it returns, and how a Card names itself.
 */
using System.Linq;
using FlipCardPro;
using Xunit;

public class CardTests
{
    [Fact]
    public void DeckHoldsFiftyTwoDistinctCardsAndDrawRemovesTheCardDrawn()
    {
        CardDeck deck = new CardDeck();
        Assert.Equal(52, deck.Cards.Select(c => c.ToSpriteID()).Distinct().Count());

        Card drawn = deck.DrawCard();

        Assert.Equal(51, deck.Cards.Count);
        // Cards are matched by suit and face, not by reference.
        Assert.DoesNotContain(deck.Cards, c => c.Suit == drawn.Suit && c.Face == drawn.Face);
    }

    [Fact]
    public void CardNamesItselfAndItsSprite()
    {
        Card card = new Card(Suit.Hearts, Face._10);

        Assert.Equal("Ten of Hearts", card.ToString());
        Assert.Equal("H_10", card.ToSpriteID());
    }
}
