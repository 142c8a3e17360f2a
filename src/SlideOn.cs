/*
 * SlideOn moves a UI container on and off screen by rewriting its offset each frame through four
 * states: out, sliding in, in and sliding out. Update must be called with the elapsed time;
 * sliding in creates the controls when there are none, and sliding out ends by removing them.
 * SlideText uses this to slide in a message label, hold it for stayTime, slide it away and then
 * notify its callback.
 */
using System.Globalization;
using UnityEngine;
using Priralin;

public class SlideOn : Messenger {
	public string rootName = string.Empty ;
	public UIControl_Container root = null ;
	public Vector2 onDirection = Vector2.up ;
	public Vector2 offDirection = -Vector2.up ;
	public float inTime = 0.8f ;
	public float outTime = 0.8f ;
	
	public float timer = 0.0f ;
	public int state = STATE_OUT ;
	
	public const int STATE_OUT = 0 ;
	public const int STATE_SLIDING_IN = 1 ;
	public const int STATE_IN = 2 ;
	public const int STATE_SLIDING_OUT = 3 ;
	
	/// <summary>
	/// Does nothing while a root exists; otherwise the RootCreated hook runs on the new container
	/// before it is added to the UI.
	/// </summary>
	public virtual void AddControls()
	{
		if (root != null)
			return ;
		
		RemoveControls() ;
		root = UISystem.CreateControl<UIControl_Container>(rootName);
		root.MakeInfoUnique() ;
		RootCreated() ;
		game.The.ui.Add<UIControl_Container>(root, true, -1) ;
	}
	
	public virtual void RootCreated()
	{
	}
	
	public virtual void StartSlideIn()
	{
		state = STATE_SLIDING_IN ;
		timer = 0.0f ;
	}
	
	public virtual void StartSlideOut()
	{
		state = STATE_SLIDING_OUT ;
		timer = 0.0f ;
	}
	
	public virtual void RemoveControls()
	{
		if (root != null)
		{
			game.The.ui.Remove(root) ;
		}
		
		root = null ;
	}
	
	public virtual void FinishedSlideIn()
	{
		state = STATE_IN ;
	}
	public virtual void FinishedSlideOut()
	{
		state = STATE_OUT ;
		RemoveControls() ;
	}
	
	public virtual void Cleanup()
	{
		RemoveControls() ;
	}
	public virtual void Update(float elapsed)
	{
		if (state == STATE_SLIDING_IN)
		{
			if (root == null)
			{
				AddControls() ;
			}
			
			timer += elapsed ;
			float dir = 0.0f ;
			if (timer > inTime)
			{
				FinishedSlideIn() ;
			}
			else
			{
				// dir falls from 1 to 0, so the root starts fully offset along onDirection and
				// settles at zero: with inTime 0.8 and timer 0.2, dir is 0.75 and onDirection up
				// gives "0%sw,75%sh".
				dir = (inTime - timer)/inTime ;
			}
			
			// InvariantCulture keeps a dot as the decimal separator whatever the device locale.
			root.info.offset = "" + (100.0f*dir*onDirection.x).ToString(CultureInfo.InvariantCulture) + "%sw," + (100.0f*dir*onDirection.y).ToString(CultureInfo.InvariantCulture) + "%sh" ;
			root.Realign() ;
		}
		else if (state == STATE_SLIDING_OUT)
		{
			timer += elapsed ;
			float dir = 1.0f ;
			if (timer > outTime)
			{
				root.info.offset = "" + (100.0f*dir*offDirection.x).ToString(CultureInfo.InvariantCulture) + "%sw," + (100.0f*dir*offDirection.y).ToString(CultureInfo.InvariantCulture) + "%sh" ;
				root.Realign() ;
				
				FinishedSlideOut() ;
			}
			else
			{
				dir = (outTime - timer)/outTime ;
				// dir here equals timer/outTime, so the offset grows from zero to a full step
				// along offDirection.
				dir = 1.0f - dir ;
				root.info.offset = "" + (100.0f*dir*offDirection.x).ToString(CultureInfo.InvariantCulture) + "%sw," + (100.0f*dir*offDirection.y).ToString(CultureInfo.InvariantCulture) + "%sh" ;
				root.Realign() ;
			}
		}
	}
}

public class SlideText : SlideOn {
	public Messenger callback = null ;
	public string text = string.Empty ;

	public float stayTime = 2.0f ;
	
	public bool displaying = false ;
	/// <summary>
	/// This timer hides the base timer, so the stay countdown and the slide countdown are separate
	/// values.
	/// </summary>
	public float timer = 0.0f ;
	UIControl_Label textLabel = null ;
	
	public SlideText(Messenger pass, string txt)
	{
		rootName = "slideText" ;
		callback = pass ;
		text = txt ;
		StartSlideIn() ;
	}
	
	public override void AddControls()
	{
		base.AddControls() ;
		// Runs after base.AddControls, so the lookup happens with the new root already added to
		// the UI.
		textLabel = game.The.ui.FindControl<UIControl_Label>("message_text", true) ;
		textLabel.text = text ;
	}
	public override void FinishedSlideIn() 
	{
		base.FinishedSlideIn() ;
		displaying = true ;
		timer = 0.0f ;
	}
	public override void FinishedSlideOut()
	{
		base.FinishedSlideOut() ;
		callback.SlideFinished() ;
	}
	public override void Update(float elapsed)
	{
		if (displaying)
		{
			timer += elapsed ;
			if (timer > stayTime)
			{
				displaying = false ;
				StartSlideOut() ;
			}
		}

		base.Update(elapsed) ;
	}
}
