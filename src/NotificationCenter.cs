/*
 * A small publish-subscribe hub: callers register actions per notification type, and
 * postNotification runs each action registered for the note's type in the order added, passing
 * them the same note. Listeners read a subclass's payload, such as BoolNotification's flag, by
 * casting. The shared defaultCenter keeps its listeners for the program's lifetime, since the
 * class has no way to remove one.
 */
using System;
using System.Collections.Generic;

public enum NotificationType
{
	OnVideoShown,
	OnBadgeUpdate,
	OnScoreLoaded
}

public class Notification
{
	public NotificationType type;

	public Notification(NotificationType type)
	{
		this.type = type;
	}
}

public class BoolNotification : Notification
{
	public bool varBool;

	public BoolNotification(NotificationType type, bool varBool) : base(type)
	{
		this.varBool = varBool;
	}
}

public class NotificationCenter
{
	public static readonly NotificationCenter defaultCenter = new NotificationCenter();

	private readonly Dictionary<NotificationType, List<Action<Notification>>> listeners = new Dictionary<NotificationType, List<Action<Notification>>>();

	public void addListener(Action<Notification> listener, NotificationType type)
	{
		if (!listeners.ContainsKey(type))
		{
			listeners[type] = new List<Action<Notification>>();
		}
		// Duplicates are not checked, so adding the same action twice makes it run twice per post.
		listeners[type].Add(listener);
	}

	public void postNotification(Notification note)
	{
		List<Action<Notification>> typeListeners;
		// A type that never had a listener posts nothing and throws nothing.
		if (listeners.TryGetValue(note.type, out typeListeners))
		{
			foreach (Action<Notification> listener in typeListeners)
			{
				listener(note);
			}
		}
	}
}
