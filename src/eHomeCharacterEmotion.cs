/// <summary>
/// Has no named members; even its default value 0 has no name.
/// </summary>
public enum eHomeCharacterEmotion
{
}
