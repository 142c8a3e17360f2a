using Priralin;
using UnityEngine;

/// <summary>
/// A help panel that slides in at once and tells its parent when helpClose has slid it out.
/// </summary>
public class HelpPop : SlideOn
{
    public Messenger parent;
    public string title;
    public string text;

    public HelpPop(Messenger par, string ttl, string txt)
    {
        parent = par;
        title = ttl;
        text = txt;
        rootName = "helpPop";
        inTime = 0.4f;
        outTime = 0.4f;
        StartSlideIn();
    }

    public override void AddControls()
    {
        base.AddControls();
        root.FindControl<UIControl_Label>("helpTitle", true).text = title;
        root.FindControl<UIControl_Label>("helpText", true).text = text;
    }

    public override void Update(float elapsed)
    {
        base.Update(elapsed);

        if (state == STATE_IN && root.FindControl<UIControl_Button>("helpClose", true).IsPressedOnce())
        {
            StartSlideOut();
        }
    }

    public override void FinishedSlideOut()
    {
        base.FinishedSlideOut();
        parent.HelpSlidOut();
    }
}
