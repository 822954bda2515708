/// <summary>
/// Six constants, Char_1 through Char_6, valued 0 to 5; the trailing comma is legal.
/// </summary>
public enum CharacterName {
    Char_1, Char_2, Char_3, Char_4, Char_5, Char_6,
}
