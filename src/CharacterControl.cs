//The Character Contorl class is responsible for the simple control of a character

public class CharacterControl
{
	public Character theChar = null;
	
	public CharacterControl(Character ch)
	{
		theChar = ch;
	}

	public virtual void Initialise() 
	{

	}

	/// <summary>
	/// Stops drawing the pet, its accessories and its thought bubble.
	/// </summary>
	public virtual void Cleanup()
	{
		if(theChar != null)
		{
			theChar.StopRendering();
		}
	}

	public virtual void Update(float elapsed)
	{
		if(theChar != null)
		{
			theChar.Update(elapsed);
		}
	}
}
