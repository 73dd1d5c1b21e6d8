/// <summary>
/// One line of the opening dialogue and the pause before the next one.
/// </summary>
[System.Serializable]
public class Sentence
{
    public string Content;
    public float PostDelayTime;
}
