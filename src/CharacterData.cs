/// <summary>
/// Holds an integer and a text id, both set by the constructor exactly as passed.
/// </summary>
public struct CharacterData
{
    public int numberCharacter;
    public string textId;

    public CharacterData(int number_character, string text_id)
    {
        numberCharacter = number_character;
        textId = text_id;
    }
}
