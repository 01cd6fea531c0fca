/*
 * Three token kinds, Comma, Quote and Value, numbered 0 to 2.
 */
namespace UnityQuickSheet
{
    public enum TokenType {
        Comma, Quote, Value
    }
}
