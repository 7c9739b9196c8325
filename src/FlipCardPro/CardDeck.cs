/*
 * Builds a 52-card deck, one card per suit and face, and deals cards at random without
 * replacement.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace FlipCardPro
{
    public class CardDeck
    {
        public List<Card> Cards { get; set; }

        public CardDeck()
        {
            Cards = new List<Card>();

            foreach (Suit s in Enum.GetValues(typeof(Suit)))
            {
                foreach (Face f in Enum.GetValues(typeof(Face)))
                {
                    Cards.Add(new Card(s, f));
                }
            }
        }

        public Card DrawCard()
        {
            // The int overload excludes the upper bound, so index stays within the list; an empty
            // deck makes Cards[index] throw.
            int index = UnityEngine.Random.Range(0, Cards.Count);
            Card tmp = new Card(Cards[index].Suit, Cards[index].Face);
            Cards.RemoveAt(index);
            return tmp;
        }
    }

}
