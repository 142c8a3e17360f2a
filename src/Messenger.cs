/// <summary>
/// Base of anything a popup reports back to.
/// </summary>
public class Messenger
{
    public virtual void HelpSlidOut()
    {
    }

    public virtual void SlideFinished()
    {
    }
}
