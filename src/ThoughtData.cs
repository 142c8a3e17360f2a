/// <summary>
/// Four string arrays of thought texts, named happy, hungry, bored and tired.
/// </summary>
public class ThoughtData
{
    public string[] happyThoughts;
    public string[] hungryThoughts;
    public string[] boredThoughts;
    public string[] tiredThoughts;
}
