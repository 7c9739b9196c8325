/*
 * Models a playing card as a suit plus a face rank, and formats it either as a readable name or as
 * a sprite key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace FlipCardPro
{
    public enum Suit
    {
        Clubs,
        Diamonds,
        Hearts,
        Spades
    }

    public enum Face
    {
        /// <summary>
        /// Ranks start at 2, so each face's numeric value equals its rank, with A as the largest at
        /// 14.
        /// </summary>
        _2 = 2,
        _3 = 3,
        _4 = 4,
        _5 = 5, 
        _6 = 6,
        _7 = 7, 
        _8 = 8,
        _9 = 9,
        _10 = 10,
        J = 11,
        Q = 12,
        K = 13,
        A = 14
    }

    public class Card
    {
        public Suit Suit { get; set; }
        public Face Face { get; set; }

        /// <summary>
        /// Keys must match the Face member names exactly as Face.ToString() returns them, or
        /// ToString throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, string> CardFaceToName = new Dictionary<string, string>()
        {
            { "_2", "Two" },
            { "_3", "Three" },
            { "_4", "Four" },
            { "_5", "Five" },
            { "_6", "Six" },
            { "_7", "Seven" },
            { "_8", "Eight" },
            { "_9", "Nine" },
            { "_10", "Ten" },
            { "J", "Jack" },
            { "Q", "Queen" },
            { "K", "King" },
            { "A", "Ace" }
        };

        public Card(Suit suit, Face face)
        {
            Suit = suit;
            Face = face;
        }

        public override string ToString()
        {
            // For example, Face._10 with Suit.Hearts looks up "_10" and returns "Ten of Hearts".
            string name = CardFaceToName[Face.ToString()];
            return string.Format("{0} of {1}", name, Suit.ToString());
        }

        public string ToSpriteID()
        {
            // Strips the leading underscore and keeps only the suit's first letter, so Hearts with
            // _10 gives "H_10" and Spades with K gives "S_K".
            string faceTrimmed = Face.ToString().TrimStart('_');
            char suitChar = Suit.ToString()[0];
            return string.Format("{0}_{1}", suitChar, faceTrimmed);
        }
    }
}
