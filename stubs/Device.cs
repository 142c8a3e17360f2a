// Stand-ins for the device plugins: local notifications, the native text prompt and the e-mail
// composer. A shown prompt is only logged; its answer comes from the start's answer and cancel
// commands (AnswerPrompt, CancelPrompt).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotifications
{
	public static List<string> scheduled = new List<string>();

	public static void CancelAll() { scheduled.Clear(); }

	public static void Schedule(DateTime when, string text, string title, string extra)
	{
		string n = when.ToString("yyyy-MM-dd HH:mm") + " " + title + ": " + text;
		scheduled.Add(n);
		Debug.Log("Notification " + n);
	}
}

public static class EtceteraWrapper
{
	public static event Action<string> promptFinishedWithTextEvent;
	public static event Action promptCancelledEvent;

	public static void ShowPrompt(string title, string suggested)
	{
		Debug.Log("Prompt: " + title + " (" + suggested + ")");
	}

	public static void AnswerPrompt(string text)
	{
		if (promptFinishedWithTextEvent != null)
			promptFinishedWithTextEvent(text);
	}

	public static void CancelPrompt()
	{
		if (promptCancelledEvent != null)
			promptCancelledEvent();
	}
}

public static class EtceteraAndroid
{
	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		Debug.Log("E-mail to " + toAddress + ": " + subject);
	}
}
