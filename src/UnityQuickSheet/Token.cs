/*
 * Immutable token pairing a TokenType with its text. Both values are set once in the constructor.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using UnityQuickSheet;

namespace UnityQuickSheet
{
    public class Token
    {
        public Token(TokenType type, string value)
        {
            Value = value;
            Type = type;
        }
        public string Value { get; private set; }
        public TokenType Type { get; private set; }
    }
}
